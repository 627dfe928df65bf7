/*
 * WCF contract for querying and switching between active and standby state, extending IModuleInfo.
 */
using System.ServiceModel;
using TELTATRA.BusinessCore.Interfaces;

namespace TELTATRA.Dispatcher.Runtime
{
	[ServiceContract]
	public interface IStandbyActivate : IModuleInfo
	{
		[OperationContract]
		bool IsActive();

		[OperationContract]
		void SetActive(bool reset);

		[OperationContract]
		void SetStandby();
	}
}
