using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Mode
{
    public class BiliSP
    {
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

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ArrayList _alias;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _cover;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _isBangumi;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _isBangumiEnd;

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

        public int Sequence
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sequence;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sequence = value;
			}
		}

		public int Aid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _aid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_aid = value;
			}
		}

		public int SeasonId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _seasonId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_seasonId = value;
			}
		}

		public int MediaId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _mediaId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_mediaId = value;
			}
		}

		public string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _title;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_title = value;
			}
		}

		public string CreateTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _createTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_createTime = value;
			}
		}

		public string LastUpdateTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _lastUpdateTime;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_lastUpdateTime = value;
			}
		}

		public ArrayList Alias
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _alias;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_alias = value;
			}
		}

		public string Cover
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _cover;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_cover = value;
			}
		}

		public int IsBangumi
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isBangumi;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isBangumi = value;
			}
		}

		public int IsBangumi_End
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isBangumiEnd;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isBangumiEnd = value;
			}
		}

		public long Bangumi_Date
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _bangumiDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_bangumiDate = value;
			}
		}

		public string Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _description;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_description = value;
			}
		}

		public int View
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _view;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_view = value;
			}
		}

		public int Favourite
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _favourite;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_favourite = value;
			}
		}

		public int Attention
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _attention;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_attention = value;
			}
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _count;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_count = value;
			}
		}

		public ArrayList Season
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _season;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_season = value;
			}
		}

		public ArrayList Episodes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _episodes;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_episodes = value;
			}
		}

		public int IsFinish
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isFinish;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isFinish = value;
			}
		}

		public int IsStared
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isStared;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isStared = value;
			}
		}

		public int Weekday
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _weekday;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_weekday = value;
			}
		}

		public string Provinces
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _provinces;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_provinces = value;
			}
		}
	}

	public class BiliSPList
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _aid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _title;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _name;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int _cid;

		public int Aid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _aid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_aid = value;
			}
		}

		public string Title
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _title;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_title = value;
			}
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_name = value;
			}
		}

		public int Cid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _cid;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_cid = value;
			}
		}
	}

}
