using System;

namespace Ixdalor.Ad
{
    /// <summary>
    /// A click on an ad, reported with promotion.fireClick.
    /// </summary>
    [Serializable]
    public class ClickEvent : AdEvent
    {
        public ClickEvent(AdData data) : base("click")
        {
            this.Data = data;
        }

        public AdData Data { get; private set; }
    }
}
