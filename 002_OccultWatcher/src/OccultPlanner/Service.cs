/*
 * Calls the planner web service over SOAP and blocks until each reply arrives. Each public method
 * packs its arguments into an object array in signature order and passes it, with the operation
 * name, to SoapHttpClientProtocol.Invoke. Invoke serializes a document/literal wrapped request,
 * posts it and deserializes the reply into an array whose element 0 is the return value, which the
 * method then casts out. A SOAP fault or transport failure comes back as an exception thrown from
 * Invoke. The CompletedEventArgs classes after the proxy hold such a reply array and release it
 * through Result only when the call neither failed nor was cancelled.
 */
namespace OccultWatcher.OccultPlanner {
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// SOAP client of the V2 planner web service, with the methods V2Service calls.
    /// </summary>
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://www.occultation-service.example/OccultWatcher")]
    public class Service : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// The first argument is the SOAPAction header sent with the request, and the two
        /// namespaces qualify the wrapper elements. In Wrapped style each parameter travels as a
        /// child element named after the C# parameter, so renaming a parameter here changes the
        /// request the service receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetVersion", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetVersion() {
            // Invoke looks up the SOAP mapping among this class's methods by the operation name it
            // is given, so the string must equal the method's own name. GetVersion takes no
            // parameters, so the array is empty.
            object[] results = this.Invoke("GetVersion", new object[0]);
            // The mapping deserializes the reply into the declared int return type, so this
            // unboxing matches. Element 0 is the only value, since the operation has no out
            // parameters.
            return ((int)(results[0]));
        }

        /// <summary>
        /// Sends the display name, address, both passwords and the key as five elements. The
        /// service's string reply is returned without any interpretation here.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/CreateOrUpdateAccount", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CreateOrUpdateAccount(string displayName, string emailAddress, string oldPassword, string password, string key) {
            // Invoke pairs these values with the mapped parameters by position. Swapping password
            // and key in this array would send each value under the other's element name.
            object[] results = this.Invoke("CreateOrUpdateAccount", new object[] {displayName, emailAddress, oldPassword, password, key});
            return ((string)(results[0]));
        }

        /// <summary>
        /// AnnounceSiteEx has its own SOAPAction and operation name, separate from AnnounceSiteEx2
        /// below, even though both send the same site data.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/AnnounceSiteEx", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AnnounceSiteEx(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            // lng, lat and distance are float in the request as well, so they keep about seven
            // significant digits. For example, a longitude of 151.2093456 can only be carried as
            // roughly 151.20935.
            object[] results = this.Invoke("AnnounceSiteEx", new object[] {eventKey, emailAddress, siteName, lng, lat, distance, password, key, errorsAsIntCodes});
            // errorsAsIntCodes is only forwarded. The meaning of the int that comes back is
            // decided by the service, not by this proxy.
            return ((int)(results[0]));
        }

        /// <summary>
        /// AnnounceSiteEx2 inserts obsMethod and timingMethod after siteName. The other nine
        /// arguments keep the order AnnounceSiteEx uses.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/AnnounceSiteEx2", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AnnounceSiteEx2(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            object[] results = this.Invoke("AnnounceSiteEx2", new object[] {eventKey, emailAddress, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, errorsAsIntCodes});
            return ((int)(results[0]));
        }

        /// <summary>
        /// The email address, password and key go in every authenticated request. The proxy keeps
        /// no fields, so nothing carries credentials from one call to the next.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetAccountInfo", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAccountInfo(string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetAccountInfo", new object[] {emailAddress, password, key});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetAllEventsInfo", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAllEventsInfo(string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetAllEventsInfo", new object[] {emailAddress, password, key});
            return ((string)(results[0]));
        }

        /// <summary>
        /// Takes the same four arguments as GetSubmittedSites below, but replies with an int count
        /// instead of a string.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetSubmittedSitesCount", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetSubmittedSitesCount(string eventKey, string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetSubmittedSitesCount", new object[] {eventKey, emailAddress, password, key});
            return ((int)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetSubmittedSites", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetSubmittedSites(string eventKey, string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetSubmittedSites", new object[] {eventKey, emailAddress, password, key});
            return ((string)(results[0]));
        }

        /// <summary>
        /// GetStatisticsEx, GetAvailableFeeds and GetVersion send no credentials at all.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetStatisticsEx", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetStatisticsEx() {
            object[] results = this.Invoke("GetStatisticsEx", new object[0]);
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetAvailableFeeds", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetAvailableFeeds() {
            object[] results = this.Invoke("GetAvailableFeeds", new object[0]);
            return ((string)(results[0]));
        }

        /// <summary>
        /// feedId goes out as an integer element, and the string reply is returned as it arrives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetFeedConfig", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetFeedConfig(int feedId) {
            object[] results = this.Invoke("GetFeedConfig", new object[] {feedId});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/Sync", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void Sync(long key) {
            // Sync has no return value, so the reply array from Invoke is dropped. A fault still
            // raises from Invoke, and that exception is the call's only failure signal.
            this.Invoke("Sync", new object[] {key});
        }

        /// <summary>
        /// taskId is forwarded as an int. The string result is returned unchanged.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/RunMaintenanceTask", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string RunMaintenanceTask(string emailAddress, string password, string key, int taskId) {
            object[] results = this.Invoke("RunMaintenanceTask", new object[] {emailAddress, password, key, taskId});
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/UpdateAccountSettings", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void UpdateAccountSettings(string emailAddress, string password, string key, int settingId, string value) {
            // As with Sync, the result of Invoke is discarded, so success is known only by the
            // absence of an exception.
            this.Invoke("UpdateAccountSettings", new object[] {emailAddress, password, key, settingId, value});
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/CancelSubmittedSite", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CancelSubmittedSite(string eventKey, string emailAddress, int siteId, string password, string key) {
            object[] results = this.Invoke("CancelSubmittedSite", new object[] {eventKey, emailAddress, siteId, password, key});
            // The result is unboxed as bool, which matches the declared bool return that the
            // mapping deserializes into.
            return ((bool)(results[0]));
        }

        /// <summary>
        /// Takes AnnounceSiteEx2's arguments with stationId inserted after emailAddress, and is
        /// sent as a separate UpdateSite operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/UpdateSite", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int UpdateSite(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            // Twelve values, matching the twelve parameters one for one and in the same order.
            object[] results = this.Invoke("UpdateSite", new object[] {eventKey, emailAddress, stationId, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, errorsAsIntCodes});
            return ((int)(results[0]));
        }

    }

    /// <summary>
    /// Carries the outcome of an asynchronous call. AsyncCompletedEventArgs keeps the error, the
    /// cancelled flag and the user state, while this class adds the reply array.
    /// </summary>
    public class AnnounceSiteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the reply values, with element 0 as the return value. It is indexed only after the
        /// check in Result, so a failed call's array is never read.
        /// </summary>
        private object[] results;

        /// <summary>
        /// The constructor is internal, so only code in this assembly creates these arguments;
        /// handlers only read them.
        /// </summary>
        internal AnnounceSiteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int Result {
            get {
                // Throws a TargetInvocationException wrapping Error when the call failed, or an
                // InvalidOperationException when it was cancelled. Handlers should test Error and
                // Cancelled before touching Result.
                this.RaiseExceptionIfNecessary();
                // This is an unboxing. A boxed int such as 3 yields 3, but a boxed long or a null
                // element would throw, so the element's type must be exactly int.
                return ((int)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Follows the same pattern for AnnounceSiteEx, whose int reply is exposed through Result.
    /// </summary>
    public class AnnounceSiteExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal AnnounceSiteExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }

    public class AnnounceSiteEx2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal AnnounceSiteEx2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// CancelSubmittedSite's reply is a bool, so Result below unboxes to bool rather than int.
    /// </summary>
    public class CancelSubmittedSiteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CancelSubmittedSiteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Unboxing a null element to bool throws a NullReferenceException rather than
                // reading as false.
                return ((bool)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Classes with this name and several of the others also exist in OccultWatcher.OccultPlanner3.
    /// Code that imports both namespaces must qualify them to avoid an ambiguity error.
    /// </summary>
    public class CreateOrUpdateAccountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal CreateOrUpdateAccountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A cast to string is a reference conversion, so a null element yields null
                // instead of throwing. Code using Result must therefore allow for a null string.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Takes the same shape as the others, with a bool Result.
    /// </summary>
    public class ActivateAccountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ActivateAccountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Holds a string Result, read under the same rule that failure or cancellation throws first.
    /// </summary>
    public class GetAccountInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetAccountInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Wraps the reply of GetAllEventsInfo, whose string Result follows the same rules as
    /// GetAccountInfo's.
    /// </summary>
    public class GetAllEventsInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetAllEventsInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

}
