namespace WCFClient.MeasurementImportServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MeasurementImportServiceReference.IMeasurementImportService", CallbackContract=typeof(WCFClient.MeasurementImportServiceReference.IMeasurementImportServiceCallback))]
    public interface IMeasurementImportService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementImportService/Sum", ReplyAction="http://tempuri.org/IMeasurementImportService/SumResponse")]
        int Sum(int x, int y);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementImportService/Sum", ReplyAction="http://tempuri.org/IMeasurementImportService/SumResponse")]
        System.Threading.Tasks.Task<int> SumAsync(int x, int y);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementImportService/RegisterCallack", ReplyAction="http://tempuri.org/IMeasurementImportService/RegisterCallackResponse")]
        void RegisterCallack();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMeasurementImportService/RegisterCallack", ReplyAction="http://tempuri.org/IMeasurementImportService/RegisterCallackResponse")]
        System.Threading.Tasks.Task RegisterCallackAsync();
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IMeasurementImportServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/IMeasurementImportService/OnCallback")]
        void OnCallback(MeasurementImportWcfService.CallBack.Default.MeasurementImportCallBackEntity entity);
    }
}
