namespace KNmPPtECBD.ServiceReference
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    [GeneratedCode("System.ServiceModel", "4.0.0.0"), ServiceContract(ConfigurationName="ServiceReference.IKNmPPtECWCF", Namespace="http://kactus", SessionMode=SessionMode.Required)]
    public interface IKNmPPtECWCF
    {
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmPPtECWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmPPtECWCF/AS_ApplyUpdatesResponse")]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmPPtECWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmPPtECWCF/AS_GetRecordsResponse")]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmPPtECWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmPPtECWCF/AS_DataRequestResponse")]
        object AS_DataRequest(string ProviderName, object[] Data);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmPPtECWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmPPtECWCF/AS_GetParams", ReplyAction="http://kactus/IKNmPPtECWCF/AS_GetParamsResponse")]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmPPtECWCF/AS_RowRequestResponse"), ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/AS_Execute", ReplyAction="http://kactus/IKNmPPtECWCF/AS_ExecuteResponse"), ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/ProgramLogin", ReplyAction="http://kactus/IKNmPPtECWCF/ProgramLoginResponse"), ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/Generic", ReplyAction="http://kactus/IKNmPPtECWCF/GenericResponse"), ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmPPtECWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmPPtECWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmPPtECWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmPPtECWCF/BuscarPathProgramaArregloResponse")]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/GenerarRMT", ReplyAction="http://kactus/IKNmPPtECWCF/GenerarRMTResponse"), ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmPPtECWCF/AsignaEmpresaResponse"), ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmPPtECWCF/EjecutarSQLResponse"), ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmPPtECWCF/Procesar", ReplyAction="http://kactus/IKNmPPtECWCF/ProcesarResponse")]
        int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError);
        [ServiceKnownType(typeof(object[])), OperationContract(Action="http://kactus/IKNmPPtECWCF/Progreso", ReplyAction="http://kactus/IKNmPPtECWCF/ProgresoResponse")]
        int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/BorrarSimulacion", ReplyAction="http://kactus/IKNmPPtECWCF/BorrarSimulacionResponse"), ServiceKnownType(typeof(object[]))]
        int BorrarSimulacion(object[] pDataIn, out object[] pDataOut, ref string pStError);
        [OperationContract(Action="http://kactus/IKNmPPtECWCF/GrabarSimulacion", ReplyAction="http://kactus/IKNmPPtECWCF/GrabarSimulacionResponse"), ServiceKnownType(typeof(object[]))]
        int GrabarSimulacion(object[] pDataIn, out object[] pDataOut, ref string pStError);
    }
}
