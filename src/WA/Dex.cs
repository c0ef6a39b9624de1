/*
 * Implements a SOAP client for the dex.asmx service, with each operation offered as a blocking
 * call and as a Begin/End pair that share the same arguments and result handling. The message
 * types form one chain: DexMsg supplies errorMessage, DexIdentity and DexForecast extend it, and
 * DexRequest extends DexResponse. The only methods that produce a DexIdentity are ServiceLogin and
 * UserLogin, while every other operation takes one. A session therefore starts with a login,
 * passes the returned identity to the get and post calls, and ends by handing it to ServiceLogout.
 * All calls go through one Url and the base class's Invoke, BeginInvoke and EndInvoke.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace WA {

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="DexSoap", Namespace="http://localhost:8080/dex.asmx")]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(object[]))]
	public class Dex : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        public Dex()
        {
                // This is only the default endpoint; every call below posts to whatever Url holds
                // at the moment it is made, so assigning Url after construction redirects all
                // operations.
                this.Url = "http://localhost:8080/dex.asmx";
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost:8080/dex.asmx/ServiceLogin", RequestNamespace="http://localhost:8080/dex.asmx", ResponseNamespace="http://localhost:8080/dex.asmx", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DexIdentity ServiceLogin(string userName, string password) {
                // Invoke serializes the array by position into the wrapped ServiceLogin element,
                // so the order must match the parameter list; swapping the entries would send the
                // password as the user name.
                object[] results = this.Invoke("ServiceLogin", new object[] {userName,
                                        password});
                // The wrapped reply holds a single return value, so element zero is the identity;
                // a SOAP fault is thrown by Invoke before this cast runs.
                return ((DexIdentity)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginServiceLogin(string userName, string password, System.AsyncCallback callback, object asyncState) {
            // Starts the same request without blocking; the returned IAsyncResult must later go to
            // EndServiceLogin, and the callback, if one is given, runs when the reply arrives.
            return this.BeginInvoke("ServiceLogin", new object[] {userName,
                        password}, callback, asyncState);
        }

        /// <remarks/>
        public DexIdentity EndServiceLogin(System.IAsyncResult asyncResult) {
            // EndInvoke blocks until the reply is in if it has not arrived yet, and rethrows any
            // fault or transport error raised by the request.
            object[] results = this.EndInvoke(asyncResult);
            // This unpacks the reply by position in the same way as the blocking form.
            return ((DexIdentity)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost:8080/dex.asmx/ServiceLogout", RequestNamespace="http://localhost:8080/dex.asmx", ResponseNamespace="http://localhost:8080/dex.asmx", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ServiceLogout(DexIdentity dexID) {
            // Logout has no return value, so the results from Invoke are dropped and failures show
            // up only as exceptions.
            this.Invoke("ServiceLogout", new object[] {dexID});
        }

        /// <remarks/>
        public System.IAsyncResult BeginServiceLogout(DexIdentity dexID, System.AsyncCallback callback, object asyncState) {
            // The identity is packed the same way as in the blocking logout.
            return this.BeginInvoke("ServiceLogout", new object[] {dexID}, callback, asyncState);
        }

        /// <remarks/>
        public void EndServiceLogout(System.IAsyncResult asyncResult) {
            // This call is still required even without a result, because it is where errors from
            // the asynchronous logout are raised.
            this.EndInvoke(asyncResult);
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost:8080/dex.asmx/UserLogin", RequestNamespace="http://localhost:8080/dex.asmx", ResponseNamespace="http://localhost:8080/dex.asmx", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DexIdentity UserLogin(string userName, string password) {
                // This takes the same arguments and returns the same type as ServiceLogin; only
                // the SOAP action differs, and that selects a different server operation.
                object[] results = this.Invoke("UserLogin", new object[] {userName,
                                        password});
                // Element zero is the DexIdentity, which holds userName and key for use in later
                // calls.
                return ((DexIdentity)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginUserLogin(string userName, string password, System.AsyncCallback callback, object asyncState) {
            // The argument order must match the blocking UserLogin.
            return this.BeginInvoke("UserLogin", new object[] {userName,
                        password}, callback, asyncState);
        }

        /// <remarks/>
        public DexIdentity EndUserLogin(System.IAsyncResult asyncResult) {
            // Faults from the asynchronous login are rethrown here rather than in BeginUserLogin.
            object[] results = this.EndInvoke(asyncResult);
            // This cast is the same as in the blocking form.
            return ((DexIdentity)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost:8080/dex.asmx/GetRequest", RequestNamespace="http://localhost:8080/dex.asmx", ResponseNamespace="http://localhost:8080/dex.asmx", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DexRequest GetRequest(DexIdentity dexID) {
                // The identity is the only argument, so the server chooses which request to return
                // from the caller's session alone.
                object[] results = this.Invoke("GetRequest", new object[] {dexID});
                // The result also carries the fields it inherits from DexResponse and DexMsg:
                // dexObject, packetID and errorMessage.
                return ((DexRequest)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetRequest(DexIdentity dexID, System.AsyncCallback callback, object asyncState) {
            // The matching EndGetRequest has to be called to obtain the DexRequest.
            return this.BeginInvoke("GetRequest", new object[] {dexID}, callback, asyncState);
        }

        /// <remarks/>
        public DexRequest EndGetRequest(System.IAsyncResult asyncResult) {
            // EndInvoke is where errors from the asynchronous call surface.
            object[] results = this.EndInvoke(asyncResult);
            // This unpacks the reply by position, as in GetRequest.
            return ((DexRequest)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost:8080/dex.asmx/PostResponse", RequestNamespace="http://localhost:8080/dex.asmx", ResponseNamespace="http://localhost:8080/dex.asmx", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DexMsg PostResponse(DexIdentity dexID, DexResponse response) {
                // The identity comes first and the response second; the order must stay aligned
                // with the parameters for the wrapped encoding.
                object[] results = this.Invoke("PostResponse", new object[] {dexID,
                                        response});
                // The reply is a bare DexMsg, so errorMessage is the only data it can carry back.
                return ((DexMsg)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginPostResponse(DexIdentity dexID, DexResponse response, System.AsyncCallback callback, object asyncState) {
            // The arguments are packed in the same order as in the blocking PostResponse.
            return this.BeginInvoke("PostResponse", new object[] {dexID,
                        response}, callback, asyncState);
        }

        /// <remarks/>
        public DexMsg EndPostResponse(System.IAsyncResult asyncResult) {
            // This blocks until the reply arrives if it is still pending.
            object[] results = this.EndInvoke(asyncResult);
            // This cast is the same as in the blocking form.
            return ((DexMsg)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost:8080/dex.asmx/PostRequest", RequestNamespace="http://localhost:8080/dex.asmx", ResponseNamespace="http://localhost:8080/dex.asmx", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DexForecast PostRequest(DexIdentity dexID, DexRequest request) {
                // Posting a request yields a DexForecast, which holds the idle and online
                // intervals, the cycle counts and the last connection time, rather than a response
                // object.
                object[] results = this.Invoke("PostRequest", new object[] {dexID,
                                        request});
                // Element zero is the forecast; its inherited errorMessage comes back in the same
                // object.
                return ((DexForecast)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginPostRequest(DexIdentity dexID, DexRequest request, System.AsyncCallback callback, object asyncState) {
            // The identity and the request keep the same positions as in the blocking call.
            return this.BeginInvoke("PostRequest", new object[] {dexID,
                        request}, callback, asyncState);
        }

        /// <remarks/>
        public DexForecast EndPostRequest(System.IAsyncResult asyncResult) {
            // Errors from the asynchronous post are rethrown here.
            object[] results = this.EndInvoke(asyncResult);
            // This unpacks the reply by position, as in PostRequest.
            return ((DexForecast)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://localhost:8080/dex.asmx/GetResponse", RequestNamespace="http://localhost:8080/dex.asmx", ResponseNamespace="http://localhost:8080/dex.asmx", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DexResponse GetResponse(DexIdentity dexID) {
                // This mirrors GetRequest but returns a DexResponse, which has dexObject and
                // packetID and no command or cycleInterval.
                object[] results = this.Invoke("GetResponse", new object[] {dexID});
                // Element zero is the DexResponse.
                return ((DexResponse)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginGetResponse(DexIdentity dexID, System.AsyncCallback callback, object asyncState) {
            // The result is available only through EndGetResponse.
            return this.BeginInvoke("GetResponse", new object[] {dexID}, callback, asyncState);
        }

        /// <remarks/>
        public DexResponse EndGetResponse(System.IAsyncResult asyncResult) {
            // EndInvoke waits for completion and raises any fault from the request.
            object[] results = this.EndInvoke(asyncResult);
            // This cast is the same as in the blocking form.
            return ((DexResponse)(results[0]));
        }
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(DexIdentity))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(DexForecast))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(DexResponse))]
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(DexRequest))]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://localhost:8080/dex.asmx")]
	public class DexMsg {
        /// <remarks/>
        public string errorMessage;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://localhost:8080/dex.asmx")]
	public class DexIdentity : DexMsg {
        /// <remarks/>
        public string userName;

        /// <remarks/>
        public string key;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://localhost:8080/dex.asmx")]
	public class DexObject {
        /// <remarks/>
        public string name;

        /// <remarks/>
        public object[] commands;

        /// <remarks/>
        public object[] activeItems;

        /// <remarks/>
        public object[] items;

        /// <remarks/>
        public object[] commandsTop;

        /// <remarks/>
        public string textEdit;

        /// <remarks/>
        public string text;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] imContent;

        /// <remarks/>
        public object[] commandsBottom;

        /// <remarks/>
        public string postCommand;

        /// <remarks/>
        public string telephone;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://localhost:8080/dex.asmx")]
	public class DexForecast : DexMsg {
        /// <remarks/>
        public int idleCycleInterval;

        /// <remarks/>
        public int onlineCycleInterval;

        /// <remarks/>
        public int idleCycles;

        /// <remarks/>
        public int idleCyclesToCutOff;

        /// <remarks/>
        public int expectedResponse;

        /// <remarks/>
        public System.DateTime lastConnected;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlIncludeAttribute(typeof(DexRequest))]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://localhost:8080/dex.asmx")]
	public class DexResponse : DexMsg {
        /// <remarks/>
        public DexObject dexObject;

        /// <remarks/>
        public int packetID;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://localhost:8080/dex.asmx")]
	public class DexRequest : DexResponse {
        /// <remarks/>
        public string command;

        /// <remarks/>
        public int cycleInterval;
	}
}
