/*
 * Wraps one entry of an ad response. The constructor keeps the raw dictionary in responseData and
 * reads each field once into a property, filling gaps with defaults. AdDataLoader builds instances
 * only from entries it has already filtered.
 */
using Ixdalor.Core.Base.Util;
using System;
using System.Collections;

namespace Ixdalor.Ad
{
    public class AdData
    {
        internal SerializableHashtable responseData;

        /// <summary>
        /// Size is a value type, so IconSize hands out a copy. To change the size, assign a whole
        /// new Size rather than editing width or height through the property.
        /// </summary>
        public struct Size
        {
            public int width;
            public int height;
        }
        internal AdData(IDictionary data)
        {
            this.responseData = new SerializableHashtable(data);
            this.Title = DicUtil.GetStr(responseData, "title", string.Empty);
            this.Description = DicUtil.GetStr(responseData, "description", string.Empty);
            this.Index = DicUtil.GetInt(responseData, "index", 0);
            this.IconUrl = DicUtil.GetStr(responseData, "iconUrl", string.Empty);
            // Enum.Parse throws on an empty or unknown frameId, so callers must check the value
            // first, as GetAdDataList does.
            this.FrameId = (FrameId)(Enum.Parse(typeof(FrameId),
                                DicUtil.GetStr(responseData, "frameId", string.Empty)));
            IDictionary dicIconSize = DicUtil.GetDic(responseData, "iconSize");
            Size sz = new Size();
            // A missing iconSize dictionary, or missing keys inside it, fall back to 48 by 48.
            sz.width = DicUtil.GetInt(dicIconSize, "width", 48);
            sz.height = DicUtil.GetInt(dicIconSize, "height", 48);
            IconSize = sz;
        }

        public string Title { get; set; }

        public string Description { get; set; }

        public string IconUrl { get; set; }

        public Size IconSize { get; set; }

        public int Index { get; set; }

        public FrameId FrameId { get; set; }

        public override string ToString()
        {
            return String.Format("iconURL={0}, iconSize={1}*{2}, title={3}, description={4} index={5} frameID={6}",
                                            IconUrl, IconSize.width, IconSize.height, Title, Description
                                            , Index, FrameId.ToString());
        }

    }
}
