/*
 * Holds two plain data records as mutable properties, with no logic of their own. BiliSP carries
 * scalar counters and text about one item, plus three ArrayList members. BiliSPList carries four
 * values per entry. Every public property reads or writes exactly one private backing field, with
 * no validation, conversion or change notification. Nothing in the file fills these objects, so
 * callers own both population and consistency. Without a constructor, new instances start with
 * ints at 0 and with strings and lists null.
 */
using System.Collections;
using System.Diagnostics;

namespace Mode
{
    /// <summary>
    /// A new instance has Alias, Season and Episodes set to null, so callers must assign a list
    /// before adding items or enumerating them.
    /// </summary>
    public class BiliSP
    {
        /// <summary>
        /// Each backing field is hidden from the debugger so that watch windows show only the
        /// matching property, not both the field and the property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _sequence;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _aid;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _seasonId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _mediaId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _title;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _createTime;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _lastUpdateTime;

        /// <summary>
        /// The list is untyped, so it can hold any mix of objects, and readers must cast each
        /// element.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ArrayList _alias;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _cover;

        /// <summary>
        /// This and the other Is-prefixed members are stored as int, not bool, so values other than
        /// 0 and 1 are kept as given.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _isBangumi;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _isBangumiEnd;

        /// <summary>
        /// This is the only long field; the public property that exposes it is spelled
        /// Bangumi_Date.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private long _bangumiDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _view;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _favourite;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _attention;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _count;

        /// <summary>
        /// Season and Episodes, like Alias, are untyped lists that start null.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ArrayList _season;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ArrayList _episodes;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _isFinish;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _isStared;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _weekday;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _provinces;

        /// <summary>
        /// Each property here passes its value straight through, so negative counts or empty
        /// strings are stored unchanged.
        /// </summary>
        public int Sequence
		{
			get
			{
				return _sequence;
			}
			set
			{
				_sequence = value;
			}
		}

		public int Aid
		{
			get
			{
				return _aid;
			}
			set
			{
				_aid = value;
			}
		}

		public int SeasonId
		{
			get
			{
				return _seasonId;
			}
			set
			{
				_seasonId = value;
			}
		}

		public int MediaId
		{
			get
			{
				return _mediaId;
			}
			set
			{
				_mediaId = value;
			}
		}

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		public string CreateTime
		{
			get
			{
				return _createTime;
			}
			set
			{
				_createTime = value;
			}
		}

		public string LastUpdateTime
		{
			get
			{
				return _lastUpdateTime;
			}
			set
			{
				_lastUpdateTime = value;
			}
		}

		/// <summary>
		/// The getter returns the stored list reference itself, so changes made through it show up
		/// in this object.
		/// </summary>
		public ArrayList Alias
		{
			get
			{
				return _alias;
			}
			set
			{
				_alias = value;
			}
		}

		public string Cover
		{
			get
			{
				return _cover;
			}
			set
			{
				_cover = value;
			}
		}

		public int IsBangumi
		{
			get
			{
				return _isBangumi;
			}
			set
			{
				_isBangumi = value;
			}
		}

		/// <summary>
		/// The property name IsBangumi_End differs from its field _isBangumiEnd, so a search by
		/// field name will not find the property.
		/// </summary>
		public int IsBangumi_End
		{
			get
			{
				return _isBangumiEnd;
			}
			set
			{
				_isBangumiEnd = value;
			}
		}

		public long Bangumi_Date
		{
			get
			{
				return _bangumiDate;
			}
			set
			{
				_bangumiDate = value;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		public int View
		{
			get
			{
				return _view;
			}
			set
			{
				_view = value;
			}
		}

		public int Favourite
		{
			get
			{
				return _favourite;
			}
			set
			{
				_favourite = value;
			}
		}

		public int Attention
		{
			get
			{
				return _attention;
			}
			set
			{
				_attention = value;
			}
		}

		public int Count
		{
			get
			{
				return _count;
			}
			set
			{
				_count = value;
			}
		}

		/// <summary>
		/// Assigning a list stores that same reference, and later edits by the caller show through
		/// this property.
		/// </summary>
		public ArrayList Season
		{
			get
			{
				return _season;
			}
			set
			{
				_season = value;
			}
		}

		public ArrayList Episodes
		{
			get
			{
				return _episodes;
			}
			set
			{
				_episodes = value;
			}
		}

		public int IsFinish
		{
			get
			{
				return _isFinish;
			}
			set
			{
				_isFinish = value;
			}
		}

		public int IsStared
		{
			get
			{
				return _isStared;
			}
			set
			{
				_isStared = value;
			}
		}

		public int Weekday
		{
			get
			{
				return _weekday;
			}
			set
			{
				_weekday = value;
			}
		}

		public string Provinces
		{
			get
			{
				return _provinces;
			}
			set
			{
				_provinces = value;
			}
		}
	}

	/// <summary>
	/// Every member of this record is a scalar or string, so a new instance needs no list setup.
	/// </summary>
	public class BiliSPList
	{
		/// <summary>
		/// As in BiliSP, the fields are hidden from the debugger in favour of the properties that
		/// expose them.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _aid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _title;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _cid;

		/// <summary>
		/// All four properties here are direct get/set wrappers over their fields.
		/// </summary>
		public int Aid
		{
			get
			{
				return _aid;
			}
			set
			{
				_aid = value;
			}
		}

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		public int Cid
		{
			get
			{
				return _cid;
			}
			set
			{
				_cid = value;
			}
		}
	}

}
