/*
 * Defines a serializable exception type whose three constructors pass their message and inner
 * exception straight to the matching Exception constructors.
 */
#region Headers

using System;

#endregion


namespace Common {
	#region ChineseCalendarException
	[Serializable()]
	public class ChineseCalendarException : Exception {



		#region Constructors

		public ChineseCalendarException(string msg) : base(msg) {

		}

		public ChineseCalendarException() : base() {
		
		}

		/// <summary>
		/// Keeps the causing exception available through InnerException.
		/// </summary>
		public ChineseCalendarException(string message, Exception innerException) : base(message, innerException) {
		
		}

		#endregion Constructors

	}
	#endregion ChineseCalendarException

}
