namespace Ixdalor.Core.Base.Ui
{
    public class UiSize
    {
        /// <summary>
        /// Sentinel size value meaning fill the screen.
        /// </summary>
        public const int MATCH_SCREEN = -1;

        public UiSize()
        {

        }
    }
}
