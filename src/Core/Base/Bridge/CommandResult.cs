namespace Ixdalor.Core.Base.Bridge
{
    /// <summary>
    /// What the native side answered: retCode 0 is success.
    /// </summary>
    public class CommandResult
    {
        public int retCode;

        public string retValue;
    }
}
