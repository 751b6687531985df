/*
 * Abstract serializable base that carries an event identifier, set publicly through the
 * constructor or internally afterwards.
 */
using System;

namespace Ixdalor.Ad
{
    [Serializable]
    public abstract class AdEvent
    {
        public AdEvent(string eventId)
        {
            this.EventId = eventId;
        }

        internal AdEvent()
        {
        }

        public string EventId { get; internal set; }
    }
}
