using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;

namespace TELTATRA.Notifier.Mobile.Business.Enumerations
{
	/// <summary>
	/// Types of fetches supported by Connection. Used when specific types of object are required.
	/// </summary>
	public enum ConnectionFetchType
	{
		/// <summary>
		/// Normal read from DB recordset based on database definition.
		/// </summary>
		LightObject,

		/// <summary>
		/// Used for retrieving an object for viewing purposes. Light object and all dependencies are fully filled. Some lookups may be populated on demand.
		/// </summary>
		ViewObject,
		/// <summary>
		/// Used for retrieving an object for editing purposes. No read only properties are filled. All lookups are filled (except the LookupLists).
		/// </summary>
		EditObject
	}
}
