using System;
namespace KNmRdncpBD.ServiceReference {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmRdncpWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmRdncpWCF {
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmRdncpWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmRdncpWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmRdncpWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmRdncpWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/AS_GetParams", ReplyAction="http://kactus/IKNmRdncpWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmRdncpWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/AS_Execute", ReplyAction="http://kactus/IKNmRdncpWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/ProgramLogin", ReplyAction="http://kactus/IKNmRdncpWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);

        #region Generales
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/Generic", ReplyAction="http://kactus/IKNmRdncpWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmRdncpWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmRdncpWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmRdncpWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/GenerarRMT", ReplyAction="http://kactus/IKNmRdncpWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmRdncpWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);

        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdncpWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmRdncpWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        #endregion

    }
}
