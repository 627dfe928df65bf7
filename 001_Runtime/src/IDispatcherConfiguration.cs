using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace TELTATRA.Dispatcher.Runtime
{
	/// <summary>
	/// This interface defines the contract for the TELTATRA.Dispatcher.Configuration API that is available 
	/// to the TELTATRA web application via a WCF interface.
	/// </summary>

	[ServiceContract(Namespace = "TELTATRA.Dispatcher.Runtime")]
	public interface IDispatcherConfiguration
	{
		/// <summary>
		/// These void operations are plain WCF request-reply calls, so the caller waits for the
		/// service to finish.
		/// </summary>
		[OperationContract]
		void ScheduleUpdated(Guid scheduleId);

		[OperationContract]
		void ConnectionUpdated(string connectionId, string connectionType);

		/// <summary>
		/// Task-returning operations are async on the service side but stay ordinary request-reply
		/// calls on the wire.
		/// </summary>
		[OperationContract]
		Task NotificationPolicyAddedOrUpdated(Guid notificationPolicyId);

		[OperationContract]
		Task NotificationPolicyRemoved(Guid notificationPolicyId);

		[OperationContract]
		Task BasicTacticAddedOrUpdated(Guid basicTacticId);

		[OperationContract]
		Task BasicTacticRemoved(Guid basicTacticId);

		[OperationContract]
		Task TacticAddedOrUpdated(Guid tacticId);

		[OperationContract]
		Task TacticRemoved(Guid tacticId);
	}
}
