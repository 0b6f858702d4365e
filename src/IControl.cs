namespace Etabs.Sdk
{
    /// <summary>
    /// A Control is a check the engine runs on a model: it receives a
    /// ControlContext and returns a ControlResult.
    /// </summary>
    public interface IControl
    {
        /// <summary>
        /// Returns the verdict; ControlResult.Ok and Failed build the common cases.
        /// </summary>
        ControlResult Run(ControlContext ctx);
    }
}
