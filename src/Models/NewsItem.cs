/*
 * Holds one news entry as a plain mutable record: each property reads and writes its own private
 * field with no checks, and the constructors are the only code that assigns values. The
 * parameterless constructor fills defaults. The long constructor chains to it first, then
 * overwrites fields from its arguments, parsing the publish date text and casting the feed type
 * number.
 */
using System;

namespace LorraRo.Models
{
    public class NewsItem
    {
        /// <summary>
        /// Setters store whatever they are passed, null included, so the empty-string defaults set
        /// by the constructor hold only until a caller assigns something else.
        /// </summary>
        private string _id;
        public string ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }
        private string _title;
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this._title = value;
            }
        }
        private string _imageUrl;
        public string ImageUrl
        {
            get
            {
                return this._imageUrl;
            }
            set
            {
                this._imageUrl = value;
            }
        }
        private string _content;
        public string Content
        {
            get
            {
                return this._content;
            }
            set
            {
                this._content = value;
            }
        }
        private string _link;
        public string Link
        {
            get
            {
                return this._link;
            }
            set
            {
                this._link = value;
            }
        }
        private string _description;
        /// <summary>
        /// The constructors set this lower-case property; its name differs only in case from the
        /// long constructor's Description parameter.
        /// </summary>
        public string description
        {
            get
            {
                return this._description;
            }
            set
            {
                this._description = value;
            }
        }
        /// <summary>
        /// Starts as DateTime.Today, which is the local date at midnight, and is replaced only when
        /// a parsed date is assigned.
        /// </summary>
        private DateTime _publishDate;
        public DateTime PublishDate
        {
            get
            {
                return this._publishDate;
            }
            set
            {
                this._publishDate = value;
            }
        }
        private FeedType _feedType;
        public FeedType FeedType
        {
            get
            {
                return this._feedType;
            }
            set
            {
                this._feedType = value;
            }
        }
        private string _videoUrl;
        public string VideoUrl
        {
            get
            {
                return this._videoUrl;
            }
            set
            {
                this._videoUrl = value;
            }
        }
        /// <summary>
        /// The parameterless constructor sets neither this field nor the provider name field, so
        /// both are null on a default item.
        /// </summary>
        private string _logoFileName;
        public string LOGOFILENAME
        {
            get
            {
                return this._logoFileName;
            }
            set
            {
                this._logoFileName = value;
            }
        }
        private string _providerName;
        public string PROVIDERNAME
        {
            get
            {
                return this._providerName;
            }
            set
            {
                this._providerName = value;
            }
        }
        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.Diagnostics.DebuggerStepThrough]
        public NewsItem()
        {
            // These give a fresh default item empty strings instead of null for every string
            // member except LOGOFILENAME and PROVIDERNAME, and give FeedType the value RSS.
            ID = "";
            Link = "";
            Title = "";
            Content = "";
            ImageUrl = "";
            description = "";
            PublishDate = DateTime.Today;
            FeedType = FeedType.RSS;
            VideoUrl = "";
        }

        /// <summary>
        /// Fills the item from the 17 fields of one news reply item, in wire order; the category,
        /// language, country, provider id, author, keywords and fetch date have no member here. A
        /// publish date that does not parse keeps today's.
        /// </summary>
        public NewsItem(string id, string title, string imageUrl, string content, string link, string Description, string publishDate, string videoUrl, string logoFileName, string providerName,
            string category, string language, string country, string providerID, string author, string keywords, string fetchedOn, int feedType) : this()
        {
            // The this() call has already run, so the defaults are in place; each argument is
            // copied as is, so a null argument replaces its empty default with null.
            ID = id;
            Title = title;
            ImageUrl = imageUrl;
            Content = content;
            Link = link;
            description = Description;
            // With the invariant culture, AssumeUniversal reads text without an offset as UTC, and
            // AdjustToUniversal converts text with an offset, so a time ending in +02:00 comes
            // back two hours earlier with Kind Utc. When parsing fails, the out value is discarded
            // and the default date stays.
            if (DateTime.TryParse(publishDate, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out var published))
                PublishDate = published;
            VideoUrl = videoUrl;
            LOGOFILENAME = logoFileName;
            PROVIDERNAME = providerName;
            // The enum cast does no range check, so a number that matches no FeedType member is
            // stored as that raw number.
            FeedType = (FeedType)feedType;
        }
    }
}
