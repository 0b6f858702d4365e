using System.Collections.Generic;

namespace Etabs.Sdk
{
    /// <summary>
    /// SDK-friendly CAD interface.
    /// </summary>
    public interface ICad
    {
        /// <summary>Saved path of the drawing.</summary>
        string DrawingPath { get; }

        /// <summary>The CAD application object.</summary>
        object Application { get; }

        /// <summary>The CAD document object.</summary>
        object Document { get; }

        /// <summary>The CAD model space object.</summary>
        object ModelSpace { get; }

        // ---- layers ----
        /// <summary>Make a layer current.</summary>
        void Layer(string name);

        /// <summary>Make a layer current with a colour index.</summary>
        void Layer(string name, int colorIndex);

        // ---- entities (return the new entity as an opaque value) ----
        object Line(double x1, double y1, double x2, double y2);
        object Line3d(double x1, double y1, double z1, double x2, double y2, double z2);
        object Circle(double centerX, double centerY, double radius);
        /// <summary>
        /// Angles are given in degrees, not radians.
        /// </summary>
        object Arc(double centerX, double centerY, double radius, double startDegrees, double endDegrees);

        /// <summary>Pass <c>{ x1, y1, x2, y2, … }</c> for the vertices.</summary>
        object Polyline(double[] xy, bool closed);
        object Rectangle(double x1, double y1, double x2, double y2);

        object Text(string text, double x, double y, double height);
        void TextStyle(string name, string fontFile);
        object Point(double x, double y);

        // ---- blocks ----
        /// <summary>Whether a named block exists in the drawing.</summary>
        bool HasBlock(string name);
        /// <summary>
        /// Takes one scale factor for all axes and a rotation in degrees; Call reaches the host
        /// method when separate factors are needed.
        /// </summary>
        object InsertBlock(string name, double x, double y, double scale, double rotationDegrees);

        // ---- escape hatch (for anything the SDK doesn't wrap) ----
        /// <summary>Call a method on a CAD object by name, for example <c>Call(ModelSpace, "InsertBlock", name, pt, 1, 1, 1, 0)</c>.</summary>
        object Call(object target, string method, params object[] args);
        /// <summary>
        /// Get and Set, like Call, work by member name, so a misspelled name fails only at run
        /// time.
        /// </summary>
        object Get(object target, string property);
        void Set(object target, string property, object value);

        // ---- view / persistence ----
        void Command(string command);
        void ZoomExtents();
        void Save();
        void SaveAs(string path);

        // ---- inspection ----
        IList<string> GetLayers();
        IList<string> GetBlocks();
    }
}
