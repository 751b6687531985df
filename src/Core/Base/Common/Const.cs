namespace Ixdalor.Core.Base.Common
{
    public class Const
    {
        /// <summary>
        /// Prefix of preference names, image cache files and the strings resource; must not end
        /// in "_".
        /// </summary>
        public const string SDKIxdalorName = "Ixdalor";

        /// <summary>
        /// SDKType is this name plus "-android" or "-ios".
        /// </summary>
        public const string SDKName = "ixdalor-sdk";
    }
}
