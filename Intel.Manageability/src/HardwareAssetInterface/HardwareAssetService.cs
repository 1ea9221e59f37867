using System.Diagnostics;
using System.Xml.Serialization;
using System;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Web.Services;
using System.Threading;

namespace HardwareAssetInterface
{
    [WebServiceBindingAttribute(Name = "HardwareAssetSoapBinding", Namespace = "http://schemas.intel.com/platform/client/HardwareAsset/2004/01")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    public class HardwareAssetService : SoapHttpClientProtocol
    {

        private SendOrPostCallback EnumerateAssetTypesOperationCompleted;

        private SendOrPostCallback GetAssetDataOperationCompleted;

        private EnumerateAssetTypesCompletedEventHandler EnumerateAssetTypesCompletedEvent;

        private GetAssetDataCompletedEventHandler GetAssetDataCompletedEvent;

        public HardwareAssetService()
        {
            this.Url = "http://hostname:16992/HardwareAssetService";
        }

        public event EnumerateAssetTypesCompletedEventHandler EnumerateAssetTypesCompleted
        {
            add
            {
               this.EnumerateAssetTypesCompletedEvent += value;
            }
            remove
            {
                this.EnumerateAssetTypesCompletedEvent -= value;
            }
        }

        public event GetAssetDataCompletedEventHandler GetAssetDataCompleted
        {
            add
            {
                this.GetAssetDataCompletedEvent += value;
            }
            remove
            {
                this.GetAssetDataCompletedEvent -= value;
            }
        }

        [SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/HardwareAsset/2004/01/EnumerateAssetTypes", RequestNamespace="http://schemas.intel.com/platform/client/HardwareAsset/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/HardwareAsset/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        public uint EnumerateAssetTypes(out uint Count, [System.Xml.Serialization.XmlArrayItemAttribute("AssetType", IsNullable=false)] out uint[] AssetTypes)
        {
            object[] results = this.Invoke("EnumerateAssetTypes", new object[0]);
            Count = ((uint)(results[1]));
            AssetTypes = ((uint[])(results[2]));
            return ((uint)(results[0]));
        }

        public System.IAsyncResult BeginEnumerateAssetTypes(System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("EnumerateAssetTypes", new object[0], callback, asyncState);
        }

        public uint EndEnumerateAssetTypes(System.IAsyncResult asyncResult, out uint Count, out uint[] AssetTypes)
        {
            object[] results = this.EndInvoke(asyncResult);
            Count = ((uint)(results[1]));
            AssetTypes = ((uint[])(results[2]));
            return ((uint)(results[0]));
        }

        public void EnumerateAssetTypesAsync()
        {
            this.EnumerateAssetTypesAsync(null);
        }

        public void EnumerateAssetTypesAsync(object userState)
        {
            if ((this.EnumerateAssetTypesOperationCompleted == null))
            {
                this.EnumerateAssetTypesOperationCompleted = new SendOrPostCallback(this.OnEnumerateAssetTypesOperationCompleted);
            }
            this.InvokeAsync("EnumerateAssetTypes", new object[0], this.EnumerateAssetTypesOperationCompleted, userState);
        }

        private void OnEnumerateAssetTypesOperationCompleted(object arg)
        {
            if ((this.EnumerateAssetTypesCompletedEvent != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.EnumerateAssetTypesCompletedEvent(this, new EnumerateAssetTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethodAttribute("http://schemas.intel.com/platform/client/HardwareAsset/2004/01/GetAssetData", RequestNamespace="http://schemas.intel.com/platform/client/HardwareAsset/2004/01", ResponseNamespace="http://schemas.intel.com/platform/client/HardwareAsset/2004/01", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Status")]
        public uint GetAssetData(uint AssetType, out uint Count, [System.Xml.Serialization.XmlArrayItemAttribute("AssetData", IsNullable=false)] out AssetDataType[] AssetData)
        {
            object[] results = this.Invoke("GetAssetData", new object[] {
                        AssetType});
            Count = ((uint)(results[1]));
            AssetData = ((AssetDataType[])(results[2]));
            return ((uint)(results[0]));
        }

        public System.IAsyncResult BeginGetAssetData(uint AssetType, System.AsyncCallback callback, object asyncState)
        {
            return this.BeginInvoke("GetAssetData", new object[] {
                        AssetType}, callback, asyncState);
        }

        public uint EndGetAssetData(System.IAsyncResult asyncResult, out uint Count, out AssetDataType[] AssetData)
        {
            object[] results = this.EndInvoke(asyncResult);
            Count = ((uint)(results[1]));
            AssetData = ((AssetDataType[])(results[2]));
            return ((uint)(results[0]));
        }

        public void GetAssetDataAsync(uint AssetType)
        {
            this.GetAssetDataAsync(AssetType, null);
        }

        public void GetAssetDataAsync(uint AssetType, object userState)
        {
            if ((this.GetAssetDataOperationCompleted == null))
            {
                this.GetAssetDataOperationCompleted = new SendOrPostCallback(this.OnGetAssetDataOperationCompleted);
            }
            this.InvokeAsync("GetAssetData", new object[] {
                        AssetType}, this.GetAssetDataOperationCompleted, userState);
        }

        private void OnGetAssetDataOperationCompleted(object arg)
        {
            if ((this.GetAssetDataCompletedEvent != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetAssetDataCompletedEvent(this, new GetAssetDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) 
        {
            base.CancelAsync(userState);
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.intel.com/platform/client/HardwareAsset/2004/01")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class AssetDataType
    {

        private uint assetTypeField;

        private uint assetSizeField;

        private byte[] assetDataField;

        public uint AssetType
        {
            get
            {
                return this.assetTypeField;
            }
            set
            {
                this.assetTypeField = value;
            }
        }

        public uint AssetSize
        {
            get
            {
                return this.assetSizeField;
            }
            set
            {
                this.assetSizeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] AssetData
        {
            get
            {
                return this.assetDataField;
            }
            set
            {
                this.assetDataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class EnumerateAssetTypesCompletedEventArgs : AsyncCompletedEventArgs
    {
        
        private object[] results;
        
        internal EnumerateAssetTypesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public uint Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((uint)(this.results[0]));
            }
        }
        
        public uint Count {
            get {
                this.RaiseExceptionIfNecessary();
                return ((uint)(this.results[1]));
            }
        }
        
        public uint[] AssetTypes {
            get {
                this.RaiseExceptionIfNecessary();
                return ((uint[])(this.results[2]));
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class GetAssetDataCompletedEventArgs : AsyncCompletedEventArgs
    {
        private object[] results;
        
        internal GetAssetDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) 
        {
            this.results = results;
        }
        
        public uint Result 
        {
            get 
            {
                this.RaiseExceptionIfNecessary();
                return ((uint)(this.results[0]));
            }
        }
        
        public uint Count 
        {
            get 
            {
                this.RaiseExceptionIfNecessary();
                return ((uint)(this.results[1]));
            }
        }
        
        public AssetDataType[] AssetData 
        {
            get 
            {
                this.RaiseExceptionIfNecessary();
                return ((AssetDataType[])(this.results[2]));
            }
        }
    }
}
