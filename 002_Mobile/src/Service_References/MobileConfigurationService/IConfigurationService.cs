namespace TELTATRA.Notifier.Mobile.Business.MobileConfigurationService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MobileConfigurationService.IConfigurationService")]
    public interface IConfigurationService {
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IModuleInfo/GetModuleInfo", ReplyAction="TELTATRA.BusinessCore.Interfaces/IModuleInfo/GetModuleInfoResponse")]
        TELTATRA.Notifier.Mobile.Business.MobileConfigurationService.GetModuleInfoResponse GetModuleInfo(TELTATRA.Notifier.Mobile.Business.MobileConfigurationService.GetModuleInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="TELTATRA.BusinessCore.Interfaces/IModuleInfo/GetModuleInfo", ReplyAction="TELTATRA.BusinessCore.Interfaces/IModuleInfo/GetModuleInfoResponse")]
        System.Threading.Tasks.Task<TELTATRA.Notifier.Mobile.Business.MobileConfigurationService.GetModuleInfoResponse> GetModuleInfoAsync(TELTATRA.Notifier.Mobile.Business.MobileConfigurationService.GetModuleInfoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/UpdateGateway", ReplyAction="http://tempuri.org/IConfigurationService/UpdateGatewayResponse")]
        void UpdateGateway(string oldGatewayName, string newGatewayName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/UpdateGateway", ReplyAction="http://tempuri.org/IConfigurationService/UpdateGatewayResponse")]
        System.Threading.Tasks.Task UpdateGatewayAsync(string oldGatewayName, string newGatewayName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/UpdateCloudRoute", ReplyAction="http://tempuri.org/IConfigurationService/UpdateCloudRouteResponse")]
        void UpdateCloudRoute(System.Guid connectionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/UpdateCloudRoute", ReplyAction="http://tempuri.org/IConfigurationService/UpdateCloudRouteResponse")]
        System.Threading.Tasks.Task UpdateCloudRouteAsync(System.Guid connectionId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/DeleteCloudRoute", ReplyAction="http://tempuri.org/IConfigurationService/DeleteCloudRouteResponse")]
        void DeleteCloudRoute(System.Guid connectionId, string emailAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/DeleteCloudRoute", ReplyAction="http://tempuri.org/IConfigurationService/DeleteCloudRouteResponse")]
        System.Threading.Tasks.Task DeleteCloudRouteAsync(System.Guid connectionId, string emailAddress);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/TestGatewayCredentials", ReplyAction="http://tempuri.org/IConfigurationService/TestGatewayCredentialsResponse")]
        TELTATRA.BusinessCore.MessageData.GenericResult TestGatewayCredentials(string username, string password, bool isHubUsed, string hostName, int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/TestGatewayCredentials", ReplyAction="http://tempuri.org/IConfigurationService/TestGatewayCredentialsResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> TestGatewayCredentialsAsync(string username, string password, bool isHubUsed, string hostName, int port);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/ResendInvitation", ReplyAction="http://tempuri.org/IConfigurationService/ResendInvitationResponse")]
        TELTATRA.BusinessCore.MessageData.GenericResult ResendInvitation(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/ResendInvitation", ReplyAction="http://tempuri.org/IConfigurationService/ResendInvitationResponse")]
        System.Threading.Tasks.Task<TELTATRA.BusinessCore.MessageData.GenericResult> ResendInvitationAsync(string email);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/GetCloudHost", ReplyAction="http://tempuri.org/IConfigurationService/GetCloudHostResponse")]
        string GetCloudHost();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IConfigurationService/GetCloudHost", ReplyAction="http://tempuri.org/IConfigurationService/GetCloudHostResponse")]
        System.Threading.Tasks.Task<string> GetCloudHostAsync();
    }
}
