namespace WCFClient.AssetServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AssetServiceReference.IAssetService", CallbackContract=typeof(WCFClient.AssetServiceReference.IAssetServiceCallback))]
    public interface IAssetService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssetService/PerformAssetTagOnDemand", ReplyAction="http://tempuri.org/IAssetService/PerformAssetTagOnDemandResponse")]
        string PerformAssetTagOnDemand(string assetSerialNumber, string modelName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssetService/PerformAssetTagOnDemand", ReplyAction="http://tempuri.org/IAssetService/PerformAssetTagOnDemandResponse")]
        System.Threading.Tasks.Task<string> PerformAssetTagOnDemandAsync(string assetSerialNumber, string modelName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssetService/NotifyLoggedInUserChange", ReplyAction="http://tempuri.org/IAssetService/NotifyLoggedInUserChangeResponse")]
        void NotifyLoggedInUserChange(bool isUserChanged);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAssetService/NotifyLoggedInUserChange", ReplyAction="http://tempuri.org/IAssetService/NotifyLoggedInUserChangeResponse")]
        System.Threading.Tasks.Task NotifyLoggedInUserChangeAsync(bool isUserChanged);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IAssetServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IAssetService/TestAssetTag")]
        void TestAssetTag(AssetWcfService.CallBack.Default.AssetCallBackEntity entity);
    }
}
