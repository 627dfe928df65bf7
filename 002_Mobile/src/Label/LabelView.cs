/*
 * A read-only label that holds a name, a description and foreground and background colour strings,
 * filled only by fetching. Fetching by id asks the dispatcher service for one label through
 * Invoker, using system module information, and copies the returned DTO into this object with
 * LoadFromDto. A failed call or a null DTO leaves the properties as they were. Fetching by search
 * criteria is not supported and throws.
 */
using System;
using System.Threading.Tasks;
using Csla;
using TELTATRA.BusinessCore.Business;
using TELTATRA.BusinessCore.Discovery;
using TELTATRA.Notifier.Mobile.Business;
using TELTATRA.Notifier.Mobile.Business.DispatcherService;
using TELTATRA.BusinessCore.MessageData;
using TELTATRA.BusinessCore.SearchCriteria;
using Csla.Data;
using TELTATRA.BusinessCore.Interfaces;
using TELTATRA.BusinessCore.Resources;

namespace TELTATRA.Dispatcher.Business.Label
{
	[Serializable]
	public class LabelView : Win911ReadOnlyBase<LabelView>, ILabel
	{
		#region Business Properties

		/// <summary>
		/// Colour defaults as ARGB hex strings with alpha FF, so they are fully opaque.
		/// </summary>
		internal const string ForegroundColorDefault = "#FFFFFFFF";
		internal const string BackgroundColorDefault = "#FF00ADDC";

		public static PropertyInfo<string> NameProperty { get; } = RegisterProperty<string>(c => c.Name);

		public string Name
		{
			get { return GetProperty(NameProperty); }
			// The setters are private and use LoadProperty, so values arrive only through fetch
			// and skip rule checks.
			private set { LoadProperty(NameProperty, value); }
		}

		public static PropertyInfo<string> DescriptionProperty { get; } = RegisterProperty<string>(c => c.Description);

		public string Description
		{
			get { return GetProperty(DescriptionProperty); }
			private set { LoadProperty(DescriptionProperty, value); }
		}

		/// <summary>
		/// Registered with a display name from resources and a default that is returned until a
		/// value is loaded.
		/// </summary>
		public static PropertyInfo<string> ForegroundColorProperty { get; } = RegisterProperty<string>(c => c.ForegroundColor, StringResources.Label_ForegroundColor, ForegroundColorDefault);

		public string ForegroundColor
		{
			get { return GetProperty(ForegroundColorProperty); }
			private set { LoadProperty(ForegroundColorProperty, value); }
		}

		public static PropertyInfo<string> BackgroundColorProperty { get; } = RegisterProperty<string>(c => c.BackgroundColor, StringResources.Label_BackgroundColor, BackgroundColorDefault);

		public string BackgroundColor
		{
			get { return GetProperty(BackgroundColorProperty); }
			private set { LoadProperty(BackgroundColorProperty, value); }
		}
		#endregion

		#region Data Access

		/// <summary>
		/// The service call is wrapped in the Invoker's try pattern, so the outcome is read from
		/// result rather than caught as an exception.
		/// </summary>
		protected override async Task PerformFetch(Guid id)
		{
			var result = await Invoker<IDispatcherService, DispatcherServiceClient>.TryInvokePreferredAsync(
				client =>
				{
					return client.FetchLabelAsync(id);
				}, new ModuleInformation(ModuleInfo.System));

			// Both checks are needed because a successful call can still return no DTO; that case
			// is skipped silently.
			if (result.Succeeded && result.Result != null)
				await LoadFromDto(result.Result, this);
		}

		protected override Task PerformFetch(SearchCriteria<LabelView> criteria)
		{
			throw new NotSupportedException("This method is currently not supported for remote objects.");
		}

		#endregion
	}
}
