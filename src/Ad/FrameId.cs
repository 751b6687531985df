namespace Ixdalor.Ad
{
    /// <summary>
    /// The ad frames (placements) of the game; requests send the number.
    /// </summary>
    public enum FrameId
    {
        Frame1 = 1,
        Frame2 = 2,
        Frame3 = 3,
    }
}
