/*
 * Defines acknowledgement modes; None and CloseOut alias DoNotAllow and Allow, so they compare
 * equal.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.ComponentModel;

namespace TELTATRA.Notifier.Mobile.Business.Enumerations
{
	public enum AckType
	{
		[Description("ACK is not allowed")]
		DoNotAllow = 0,
		[Description("ACK with Password")]
		Allow = 2,
		None = DoNotAllow,
		CloseOut = Allow
	}
}
