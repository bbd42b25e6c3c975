namespace OccultWatcher.OccultPlanner3 {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServiceSoap", Namespace="http://www.occultation-service.example/OccultWatcher")]
    public class ServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol {
        
        private OPClientHeader oPClientHeaderValueField;
        
        private System.Threading.SendOrPostCallback CreateOrUpdateAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback ChangeAccountEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback DeleteAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServiceTraceOperationCompleted;
        
        private System.Threading.SendOrPostCallback ActivateAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAccountInfoOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateAccountSettingsOperationCompleted;
        
        private System.Threading.SendOrPostCallback AnnounceSiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback AnnounceSiteExOperationCompleted;
        
        private System.Threading.SendOrPostCallback AnnounceSiteEx2OperationCompleted;

        private System.Threading.SendOrPostCallback AnnounceSiteEx3OperationCompleted;
        
        private System.Threading.SendOrPostCallback AnnounceSiteEx4OperationCompleted;

        private System.Threading.SendOrPostCallback UpdateSiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback UpdateSite2OperationCompleted;

        private System.Threading.SendOrPostCallback ReportObservationOperationCompleted;
        
        private System.Threading.SendOrPostCallback CancelSubmittedSiteOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSubmittedSitesOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSubmittedSites2OperationCompleted;

        private System.Threading.SendOrPostCallback UpdateServerPredictionOperationCompleted;

        private System.Threading.SendOrPostCallback GetSubmittedSitesCountOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAvailableFeedsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetFeedConfigOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetAllEventsInfoOperationCompleted;

        private System.Threading.SendOrPostCallback GetStatisticsExOperationCompleted;

        private System.Threading.SendOrPostCallback PerformAnnonymousTaskOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetExtraInformationOperationCompleted;

        private System.Threading.SendOrPostCallback RunMaintenanceTaskOperationCompleted;
        
        private System.Threading.SendOrPostCallback SyncExOperationCompleted;

        private System.Threading.SendOrPostCallback GetServerConfigOperationCompleted;
        
        private System.Threading.SendOrPostCallback SyncOperationCompleted;
        
        private System.Threading.SendOrPostCallback PingOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVersionOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public ServiceWse() {
            this.Url = global::OccultWatcher.Properties.Settings.Default.OccultWatcher_OccultPlanner3_Service;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        /// <remarks/>
        public OPClientHeader OPClientHeaderValue {
            get {
                return this.oPClientHeaderValueField;
            }
            set {
                this.oPClientHeaderValueField = value;
            }
        }
        
        /// <remarks/>
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <remarks/>
        public event CreateOrUpdateAccountCompletedEventHandler CreateOrUpdateAccountCompleted;
        
        /// <remarks/>
        public event ChangeAccountEmailCompletedEventHandler ChangeAccountEmailCompleted;
        
        /// <remarks/>
        public event DeleteAccountCompletedEventHandler DeleteAccountCompleted;
        
        /// <remarks/>
        public event GetServiceTraceCompletedEventHandler GetServiceTraceCompleted;
        
        /// <remarks/>
        public event ActivateAccountCompletedEventHandler ActivateAccountCompleted;
        
        /// <remarks/>
        public event GetAccountInfoCompletedEventHandler GetAccountInfoCompleted;
        
        /// <remarks/>
        public event UpdateAccountSettingsCompletedEventHandler UpdateAccountSettingsCompleted;
        
        /// <remarks/>
        public event AnnounceSiteCompletedEventHandler AnnounceSiteCompleted;
        
        /// <remarks/>
        public event AnnounceSiteExCompletedEventHandler AnnounceSiteExCompleted;
        
        /// <remarks/>
        public event AnnounceSiteEx2CompletedEventHandler AnnounceSiteEx2Completed;
        
        /// <remarks/>
        public event AnnounceSiteEx3CompletedEventHandler AnnounceSiteEx3Completed;
        
        /// <remarks/>
        public event AnnounceSiteEx4CompletedEventHandler AnnounceSiteEx4Completed;
        
        /// <remarks/>
        public event UpdateSiteCompletedEventHandler UpdateSiteCompleted;
        
        /// <remarks/>
        public event UpdateSite2CompletedEventHandler UpdateSite2Completed;
        
        /// <remarks/>
        public event ReportObservationCompletedEventHandler ReportObservationCompleted;
        
        /// <remarks/>
        public event CancelSubmittedSiteCompletedEventHandler CancelSubmittedSiteCompleted;
        
        /// <remarks/>
        public event GetSubmittedSitesCompletedEventHandler GetSubmittedSitesCompleted;
        
        /// <remarks/>
        public event GetSubmittedSites2CompletedEventHandler GetSubmittedSites2Completed;
    
        /// <remarks/>
        public event UpdateServerPredictionCompletedEventHandler UpdateServerPredictionCompleted;

        /// <remarks/>
        public event GetSubmittedSitesCountCompletedEventHandler GetSubmittedSitesCountCompleted;
        
        /// <remarks/>
        public event GetAvailableFeedsCompletedEventHandler GetAvailableFeedsCompleted;
        
        /// <remarks/>
        public event GetFeedConfigCompletedEventHandler GetFeedConfigCompleted;
        
        /// <remarks/>
        public event GetAllEventsInfoCompletedEventHandler GetAllEventsInfoCompleted;
        
        /// <remarks/>
        public event GetStatisticsExCompletedEventHandler GetStatisticsExCompleted;
        
        /// <remarks/>
        public event PerformAnnonymousTaskCompletedEventHandler PerformAnnonymousTaskCompleted;
        
        /// <remarks/>
        public event GetExtraInformationCompletedEventHandler GetExtraInformationCompleted;
        
        /// <remarks/>
        public event RunMaintenanceTaskCompletedEventHandler RunMaintenanceTaskCompleted;
        
        /// <remarks/>
        public event SyncExCompletedEventHandler SyncExCompleted;
        
        /// <remarks/>
        public event GetServerConfigCompletedEventHandler GetServerConfigCompleted;
        
        /// <remarks/>
        public event SyncCompletedEventHandler SyncCompleted;
        
        /// <remarks/>
        public event PingCompletedEventHandler PingCompleted;
        
        /// <remarks/>
        public event GetVersionCompletedEventHandler GetVersionCompleted;

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/CreateOrUpdateAccount", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string CreateOrUpdateAccount(string displayName, string emailAddress, string oldPassword, string password, string key) {
            object[] results = this.Invoke("CreateOrUpdateAccount", new object[] {
                        displayName,
                        emailAddress,
                        oldPassword,
                        password,
                        key});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void CreateOrUpdateAccountAsync(string displayName, string emailAddress, string oldPassword, string password, string key) {
            this.CreateOrUpdateAccountAsync(displayName, emailAddress, oldPassword, password, key, null);
        }
        
        /// <remarks/>
        public void CreateOrUpdateAccountAsync(string displayName, string emailAddress, string oldPassword, string password, string key, object userState) {
            if ((this.CreateOrUpdateAccountOperationCompleted == null)) {
                this.CreateOrUpdateAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateOrUpdateAccountOperationCompleted);
            }
            this.InvokeAsync("CreateOrUpdateAccount", new object[] {
                        displayName,
                        emailAddress,
                        oldPassword,
                        password,
                        key}, this.CreateOrUpdateAccountOperationCompleted, userState);
        }
        
        private void OnCreateOrUpdateAccountOperationCompleted(object arg) {
            if ((this.CreateOrUpdateAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CreateOrUpdateAccountCompleted(this, new CreateOrUpdateAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/ChangeAccountEmail", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public bool ChangeAccountEmail(string oldEmailAddress, string newEmailAddress, string password, string key) {
            object[] results = this.Invoke("ChangeAccountEmail", new object[] {
                        oldEmailAddress,
                        newEmailAddress,
                        password,
                        key});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void ChangeAccountEmailAsync(string oldEmailAddress, string newEmailAddress, string password, string key) {
            this.ChangeAccountEmailAsync(oldEmailAddress, newEmailAddress, password, key, null);
        }
        
        /// <remarks/>
        public void ChangeAccountEmailAsync(string oldEmailAddress, string newEmailAddress, string password, string key, object userState) {
            if ((this.ChangeAccountEmailOperationCompleted == null)) {
                this.ChangeAccountEmailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnChangeAccountEmailOperationCompleted);
            }
            this.InvokeAsync("ChangeAccountEmail", new object[] {
                        oldEmailAddress,
                        newEmailAddress,
                        password,
                        key}, this.ChangeAccountEmailOperationCompleted, userState);
        }
        
        private void OnChangeAccountEmailOperationCompleted(object arg) {
            if ((this.ChangeAccountEmailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ChangeAccountEmailCompleted(this, new ChangeAccountEmailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/DeleteAccount", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public bool DeleteAccount(string emailAddress, string password, string key) {
            object[] results = this.Invoke("DeleteAccount", new object[] {
                        emailAddress,
                        password,
                        key});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void DeleteAccountAsync(string emailAddress, string password, string key) {
            this.DeleteAccountAsync(emailAddress, password, key, null);
        }
        
        /// <remarks/>
        public void DeleteAccountAsync(string emailAddress, string password, string key, object userState) {
            if ((this.DeleteAccountOperationCompleted == null)) {
                this.DeleteAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteAccountOperationCompleted);
            }
            this.InvokeAsync("DeleteAccount", new object[] {
                        emailAddress,
                        password,
                        key}, this.DeleteAccountOperationCompleted, userState);
        }
        
        private void OnDeleteAccountOperationCompleted(object arg) {
            if ((this.DeleteAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.DeleteAccountCompleted(this, new DeleteAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetServiceTrace", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetServiceTrace(string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetServiceTrace", new object[] {
                        emailAddress,
                        password,
                        key});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetServiceTraceAsync(string emailAddress, string password, string key) {
            this.GetServiceTraceAsync(emailAddress, password, key, null);
        }
        
        /// <remarks/>
        public void GetServiceTraceAsync(string emailAddress, string password, string key, object userState) {
            if ((this.GetServiceTraceOperationCompleted == null)) {
                this.GetServiceTraceOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServiceTraceOperationCompleted);
            }
            this.InvokeAsync("GetServiceTrace", new object[] {
                        emailAddress,
                        password,
                        key}, this.GetServiceTraceOperationCompleted, userState);
        }
        
        private void OnGetServiceTraceOperationCompleted(object arg) {
            if ((this.GetServiceTraceCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServiceTraceCompleted(this, new GetServiceTraceCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/ActivateAccount", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public bool ActivateAccount(string emailAddress, string ticket) {
            object[] results = this.Invoke("ActivateAccount", new object[] {
                        emailAddress,
                        ticket});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void ActivateAccountAsync(string emailAddress, string ticket) {
            this.ActivateAccountAsync(emailAddress, ticket, null);
        }
        
        /// <remarks/>
        public void ActivateAccountAsync(string emailAddress, string ticket, object userState) {
            if ((this.ActivateAccountOperationCompleted == null)) {
                this.ActivateAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnActivateAccountOperationCompleted);
            }
            this.InvokeAsync("ActivateAccount", new object[] {
                        emailAddress,
                        ticket}, this.ActivateAccountOperationCompleted, userState);
        }
        
        private void OnActivateAccountOperationCompleted(object arg) {
            if ((this.ActivateAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ActivateAccountCompleted(this, new ActivateAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetAccountInfo", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetAccountInfo(string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetAccountInfo", new object[] {
                        emailAddress,
                        password,
                        key});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetAccountInfoAsync(string emailAddress, string password, string key) {
            this.GetAccountInfoAsync(emailAddress, password, key, null);
        }
        
        /// <remarks/>
        public void GetAccountInfoAsync(string emailAddress, string password, string key, object userState) {
            if ((this.GetAccountInfoOperationCompleted == null)) {
                this.GetAccountInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAccountInfoOperationCompleted);
            }
            this.InvokeAsync("GetAccountInfo", new object[] {
                        emailAddress,
                        password,
                        key}, this.GetAccountInfoOperationCompleted, userState);
        }
        
        private void OnGetAccountInfoOperationCompleted(object arg) {
            if ((this.GetAccountInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAccountInfoCompleted(this, new GetAccountInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/UpdateAccountSettings", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public void UpdateAccountSettings(string emailAddress, string password, string key, int settingId, string value) {
            this.Invoke("UpdateAccountSettings", new object[] {
                        emailAddress,
                        password,
                        key,
                        settingId,
                        value});
        }
        
        /// <remarks/>
        public void UpdateAccountSettingsAsync(string emailAddress, string password, string key, int settingId, string value) {
            this.UpdateAccountSettingsAsync(emailAddress, password, key, settingId, value, null);
        }
        
        /// <remarks/>
        public void UpdateAccountSettingsAsync(string emailAddress, string password, string key, int settingId, string value, object userState) {
            if ((this.UpdateAccountSettingsOperationCompleted == null)) {
                this.UpdateAccountSettingsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateAccountSettingsOperationCompleted);
            }
            this.InvokeAsync("UpdateAccountSettings", new object[] {
                        emailAddress,
                        password,
                        key,
                        settingId,
                        value}, this.UpdateAccountSettingsOperationCompleted, userState);
        }
        
        private void OnUpdateAccountSettingsOperationCompleted(object arg) {
            if ((this.UpdateAccountSettingsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateAccountSettingsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/AnnounceSite", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int AnnounceSite(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key) {
            object[] results = this.Invoke("AnnounceSite", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        lng,
                        lat,
                        distance,
                        password,
                        key});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void AnnounceSiteAsync(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key) {
            this.AnnounceSiteAsync(eventKey, emailAddress, siteName, lng, lat, distance, password, key, null);
        }
        
        /// <remarks/>
        public void AnnounceSiteAsync(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key, object userState) {
            if ((this.AnnounceSiteOperationCompleted == null)) {
                this.AnnounceSiteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAnnounceSiteOperationCompleted);
            }
            this.InvokeAsync("AnnounceSite", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        lng,
                        lat,
                        distance,
                        password,
                        key}, this.AnnounceSiteOperationCompleted, userState);
        }
        
        private void OnAnnounceSiteOperationCompleted(object arg) {
            if ((this.AnnounceSiteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AnnounceSiteCompleted(this, new AnnounceSiteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/AnnounceSiteEx", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int AnnounceSiteEx(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            object[] results = this.Invoke("AnnounceSiteEx", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        errorsAsIntCodes});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void AnnounceSiteExAsync(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            this.AnnounceSiteExAsync(eventKey, emailAddress, siteName, lng, lat, distance, password, key, errorsAsIntCodes, null);
        }
        
        /// <remarks/>
        public void AnnounceSiteExAsync(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes, object userState) {
            if ((this.AnnounceSiteExOperationCompleted == null)) {
                this.AnnounceSiteExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAnnounceSiteExOperationCompleted);
            }
            this.InvokeAsync("AnnounceSiteEx", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        errorsAsIntCodes}, this.AnnounceSiteExOperationCompleted, userState);
        }
        
        private void OnAnnounceSiteExOperationCompleted(object arg) {
            if ((this.AnnounceSiteExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AnnounceSiteExCompleted(this, new AnnounceSiteExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/AnnounceSiteEx2", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int AnnounceSiteEx2(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            object[] results = this.Invoke("AnnounceSiteEx2", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        errorsAsIntCodes});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void AnnounceSiteEx2Async(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            this.AnnounceSiteEx2Async(eventKey, emailAddress, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, errorsAsIntCodes, null);
        }
        
        /// <remarks/>
        public void AnnounceSiteEx2Async(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes, object userState) {
            if ((this.AnnounceSiteEx2OperationCompleted == null)) {
                this.AnnounceSiteEx2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnAnnounceSiteEx2OperationCompleted);
            }
            this.InvokeAsync("AnnounceSiteEx2", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        errorsAsIntCodes}, this.AnnounceSiteEx2OperationCompleted, userState);
        }
        
        private void OnAnnounceSiteEx2OperationCompleted(object arg) {
            if ((this.AnnounceSiteEx2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AnnounceSiteEx2Completed(this, new AnnounceSiteEx2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/AnnounceSiteEx3", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int AnnounceSiteEx3(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            object[] results = this.Invoke("AnnounceSiteEx3", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        errorsAsIntCodes});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void AnnounceSiteEx3Async(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            this.AnnounceSiteEx3Async(eventKey, emailAddress, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, errorsAsIntCodes, null);
        }
        
        /// <remarks/>
        public void AnnounceSiteEx3Async(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes, object userState) {
            if ((this.AnnounceSiteEx3OperationCompleted == null)) {
                this.AnnounceSiteEx3OperationCompleted = new System.Threading.SendOrPostCallback(this.OnAnnounceSiteEx3OperationCompleted);
            }
            this.InvokeAsync("AnnounceSiteEx3", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        errorsAsIntCodes}, this.AnnounceSiteEx3OperationCompleted, userState);
        }
        
        private void OnAnnounceSiteEx3OperationCompleted(object arg) {
            if ((this.AnnounceSiteEx3Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AnnounceSiteEx3Completed(this, new AnnounceSiteEx3CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/AnnounceSiteEx4", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int AnnounceSiteEx4(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes) {
            object[] results = this.Invoke("AnnounceSiteEx4", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        extraInfo,
                        errorsAsIntCodes});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void AnnounceSiteEx4Async(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes) {
            this.AnnounceSiteEx4Async(eventKey, emailAddress, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, extraInfo, errorsAsIntCodes, null);
        }
        
        /// <remarks/>
        public void AnnounceSiteEx4Async(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes, object userState) {
            if ((this.AnnounceSiteEx4OperationCompleted == null)) {
                this.AnnounceSiteEx4OperationCompleted = new System.Threading.SendOrPostCallback(this.OnAnnounceSiteEx4OperationCompleted);
            }
            this.InvokeAsync("AnnounceSiteEx4", new object[] {
                        eventKey,
                        emailAddress,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        extraInfo,
                        errorsAsIntCodes}, this.AnnounceSiteEx4OperationCompleted, userState);
        }
        
        private void OnAnnounceSiteEx4OperationCompleted(object arg) {
            if ((this.AnnounceSiteEx4Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AnnounceSiteEx4Completed(this, new AnnounceSiteEx4CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/UpdateSite", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int UpdateSite(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            object[] results = this.Invoke("UpdateSite", new object[] {
                        eventKey,
                        emailAddress,
                        stationId,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        errorsAsIntCodes});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateSiteAsync(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes) {
            this.UpdateSiteAsync(eventKey, emailAddress, stationId, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, errorsAsIntCodes, null);
        }
        
        /// <remarks/>
        public void UpdateSiteAsync(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes, object userState) {
            if ((this.UpdateSiteOperationCompleted == null)) {
                this.UpdateSiteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSiteOperationCompleted);
            }
            this.InvokeAsync("UpdateSite", new object[] {
                        eventKey,
                        emailAddress,
                        stationId,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        errorsAsIntCodes}, this.UpdateSiteOperationCompleted, userState);
        }
        
        private void OnUpdateSiteOperationCompleted(object arg) {
            if ((this.UpdateSiteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateSiteCompleted(this, new UpdateSiteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/UpdateSite2", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int UpdateSite2(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes) {
            object[] results = this.Invoke("UpdateSite2", new object[] {
                        eventKey,
                        emailAddress,
                        stationId,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        extraInfo,
                        errorsAsIntCodes});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void UpdateSite2Async(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes) {
            this.UpdateSite2Async(eventKey, emailAddress, stationId, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, extraInfo, errorsAsIntCodes, null);
        }
        
        /// <remarks/>
        public void UpdateSite2Async(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes, object userState) {
            if ((this.UpdateSite2OperationCompleted == null)) {
                this.UpdateSite2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateSite2OperationCompleted);
            }
            this.InvokeAsync("UpdateSite2", new object[] {
                        eventKey,
                        emailAddress,
                        stationId,
                        siteName,
                        obsMethod,
                        timingMethod,
                        lng,
                        lat,
                        distance,
                        password,
                        key,
                        extraInfo,
                        errorsAsIntCodes}, this.UpdateSite2OperationCompleted, userState);
        }
        
        private void OnUpdateSite2OperationCompleted(object arg) {
            if ((this.UpdateSite2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateSite2Completed(this, new UpdateSite2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/ReportObservation", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int ReportObservation(string eventKey, string emailAddress, int stationId, int reportedStatus, double duration, string reportedComments, string password, string key, bool errorsAsIntCodes) {
            object[] results = this.Invoke("ReportObservation", new object[] {
                        eventKey,
                        emailAddress,
                        stationId,
                        reportedStatus,
                        duration,
                        reportedComments,
                        password,
                        key,
                        errorsAsIntCodes});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void ReportObservationAsync(string eventKey, string emailAddress, int stationId, int reportedStatus, double duration, string reportedComments, string password, string key, bool errorsAsIntCodes) {
            this.ReportObservationAsync(eventKey, emailAddress, stationId, reportedStatus, duration, reportedComments, password, key, errorsAsIntCodes, null);
        }
        
        /// <remarks/>
        public void ReportObservationAsync(string eventKey, string emailAddress, int stationId, int reportedStatus, double duration, string reportedComments, string password, string key, bool errorsAsIntCodes, object userState) {
            if ((this.ReportObservationOperationCompleted == null)) {
                this.ReportObservationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReportObservationOperationCompleted);
            }
            this.InvokeAsync("ReportObservation", new object[] {
                        eventKey,
                        emailAddress,
                        stationId,
                        reportedStatus,
                        duration,
                        reportedComments,
                        password,
                        key,
                        errorsAsIntCodes}, this.ReportObservationOperationCompleted, userState);
        }
        
        private void OnReportObservationOperationCompleted(object arg) {
            if ((this.ReportObservationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReportObservationCompleted(this, new ReportObservationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/CancelSubmittedSite", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public bool CancelSubmittedSite(string eventKey, string emailAddress, int siteId, string password, string key) {
            object[] results = this.Invoke("CancelSubmittedSite", new object[] {
                        eventKey,
                        emailAddress,
                        siteId,
                        password,
                        key});
            return ((bool)(results[0]));
        }
        
        /// <remarks/>
        public void CancelSubmittedSiteAsync(string eventKey, string emailAddress, int siteId, string password, string key) {
            this.CancelSubmittedSiteAsync(eventKey, emailAddress, siteId, password, key, null);
        }
        
        /// <remarks/>
        public void CancelSubmittedSiteAsync(string eventKey, string emailAddress, int siteId, string password, string key, object userState) {
            if ((this.CancelSubmittedSiteOperationCompleted == null)) {
                this.CancelSubmittedSiteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCancelSubmittedSiteOperationCompleted);
            }
            this.InvokeAsync("CancelSubmittedSite", new object[] {
                        eventKey,
                        emailAddress,
                        siteId,
                        password,
                        key}, this.CancelSubmittedSiteOperationCompleted, userState);
        }
        
        private void OnCancelSubmittedSiteOperationCompleted(object arg) {
            if ((this.CancelSubmittedSiteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.CancelSubmittedSiteCompleted(this, new CancelSubmittedSiteCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetSubmittedSites", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetSubmittedSites(string eventKey, string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetSubmittedSites", new object[] {
                        eventKey,
                        emailAddress,
                        password,
                        key});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetSubmittedSitesAsync(string eventKey, string emailAddress, string password, string key) {
            this.GetSubmittedSitesAsync(eventKey, emailAddress, password, key, null);
        }
        
        /// <remarks/>
        public void GetSubmittedSitesAsync(string eventKey, string emailAddress, string password, string key, object userState) {
            if ((this.GetSubmittedSitesOperationCompleted == null)) {
                this.GetSubmittedSitesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSubmittedSitesOperationCompleted);
            }
            this.InvokeAsync("GetSubmittedSites", new object[] {
                        eventKey,
                        emailAddress,
                        password,
                        key}, this.GetSubmittedSitesOperationCompleted, userState);
        }
        
        private void OnGetSubmittedSitesOperationCompleted(object arg) {
            if ((this.GetSubmittedSitesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSubmittedSitesCompleted(this, new GetSubmittedSitesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetSubmittedSites2", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetSubmittedSites2(string eventKey, string emailAddress, string password, string key, string request) {
            object[] results = this.Invoke("GetSubmittedSites2", new object[] {
                        eventKey,
                        emailAddress,
                        password,
                        key,
                        request});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetSubmittedSites2Async(string eventKey, string emailAddress, string password, string key, string request) {
            this.GetSubmittedSites2Async(eventKey, emailAddress, password, key, request, null);
        }
        
        /// <remarks/>
        public void GetSubmittedSites2Async(string eventKey, string emailAddress, string password, string key, string request, object userState) {
            if ((this.GetSubmittedSites2OperationCompleted == null)) {
                this.GetSubmittedSites2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSubmittedSites2OperationCompleted);
            }
            this.InvokeAsync("GetSubmittedSites2", new object[] {
                        eventKey,
                        emailAddress,
                        password,
                        key,
                        request}, this.GetSubmittedSites2OperationCompleted, userState);
        }
        
        private void OnGetSubmittedSites2OperationCompleted(object arg) {
            if ((this.GetSubmittedSites2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSubmittedSites2Completed(this, new GetSubmittedSites2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/UpdateServerPrediction", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public void UpdateServerPrediction(string eventKey, string emailAddress, string password, string key, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] rawData) {
            this.Invoke("UpdateServerPrediction", new object[] {
                        eventKey,
                        emailAddress,
                        password,
                        key,
                        rawData});
        }
        
        /// <remarks/>
        public void UpdateServerPredictionAsync(string eventKey, string emailAddress, string password, string key, byte[] rawData) {
            this.UpdateServerPredictionAsync(eventKey, emailAddress, password, key, rawData, null);
        }
        
        /// <remarks/>
        public void UpdateServerPredictionAsync(string eventKey, string emailAddress, string password, string key, byte[] rawData, object userState) {
            if ((this.UpdateServerPredictionOperationCompleted == null)) {
                this.UpdateServerPredictionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUpdateServerPredictionOperationCompleted);
            }
            this.InvokeAsync("UpdateServerPrediction", new object[] {
                        eventKey,
                        emailAddress,
                        password,
                        key,
                        rawData}, this.UpdateServerPredictionOperationCompleted, userState);
        }
        
        private void OnUpdateServerPredictionOperationCompleted(object arg) {
            if ((this.UpdateServerPredictionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.UpdateServerPredictionCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetSubmittedSitesCount", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int GetSubmittedSitesCount(string eventKey, string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetSubmittedSitesCount", new object[] {
                        eventKey,
                        emailAddress,
                        password,
                        key});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void GetSubmittedSitesCountAsync(string eventKey, string emailAddress, string password, string key) {
            this.GetSubmittedSitesCountAsync(eventKey, emailAddress, password, key, null);
        }
        
        /// <remarks/>
        public void GetSubmittedSitesCountAsync(string eventKey, string emailAddress, string password, string key, object userState) {
            if ((this.GetSubmittedSitesCountOperationCompleted == null)) {
                this.GetSubmittedSitesCountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSubmittedSitesCountOperationCompleted);
            }
            this.InvokeAsync("GetSubmittedSitesCount", new object[] {
                        eventKey,
                        emailAddress,
                        password,
                        key}, this.GetSubmittedSitesCountOperationCompleted, userState);
        }
        
        private void OnGetSubmittedSitesCountOperationCompleted(object arg) {
            if ((this.GetSubmittedSitesCountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSubmittedSitesCountCompleted(this, new GetSubmittedSitesCountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetAvailableFeeds", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetAvailableFeeds() {
            object[] results = this.Invoke("GetAvailableFeeds", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetAvailableFeedsAsync() {
            this.GetAvailableFeedsAsync(null);
        }
        
        /// <remarks/>
        public void GetAvailableFeedsAsync(object userState) {
            if ((this.GetAvailableFeedsOperationCompleted == null)) {
                this.GetAvailableFeedsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAvailableFeedsOperationCompleted);
            }
            this.InvokeAsync("GetAvailableFeeds", new object[0], this.GetAvailableFeedsOperationCompleted, userState);
        }
        
        private void OnGetAvailableFeedsOperationCompleted(object arg) {
            if ((this.GetAvailableFeedsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAvailableFeedsCompleted(this, new GetAvailableFeedsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetFeedConfig", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetFeedConfig(int feedId) {
            object[] results = this.Invoke("GetFeedConfig", new object[] {
                        feedId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetFeedConfigAsync(int feedId) {
            this.GetFeedConfigAsync(feedId, null);
        }
        
        /// <remarks/>
        public void GetFeedConfigAsync(int feedId, object userState) {
            if ((this.GetFeedConfigOperationCompleted == null)) {
                this.GetFeedConfigOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetFeedConfigOperationCompleted);
            }
            this.InvokeAsync("GetFeedConfig", new object[] {
                        feedId}, this.GetFeedConfigOperationCompleted, userState);
        }
        
        private void OnGetFeedConfigOperationCompleted(object arg) {
            if ((this.GetFeedConfigCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetFeedConfigCompleted(this, new GetFeedConfigCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetAllEventsInfo", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetAllEventsInfo(string emailAddress, string password, string key) {
            object[] results = this.Invoke("GetAllEventsInfo", new object[] {
                        emailAddress,
                        password,
                        key});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetAllEventsInfoAsync(string emailAddress, string password, string key) {
            this.GetAllEventsInfoAsync(emailAddress, password, key, null);
        }
        
        /// <remarks/>
        public void GetAllEventsInfoAsync(string emailAddress, string password, string key, object userState) {
            if ((this.GetAllEventsInfoOperationCompleted == null)) {
                this.GetAllEventsInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetAllEventsInfoOperationCompleted);
            }
            this.InvokeAsync("GetAllEventsInfo", new object[] {
                        emailAddress,
                        password,
                        key}, this.GetAllEventsInfoOperationCompleted, userState);
        }
        
        private void OnGetAllEventsInfoOperationCompleted(object arg) {
            if ((this.GetAllEventsInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetAllEventsInfoCompleted(this, new GetAllEventsInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetStatisticsEx", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetStatisticsEx() {
            object[] results = this.Invoke("GetStatisticsEx", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetStatisticsExAsync() {
            this.GetStatisticsExAsync(null);
        }
        
        /// <remarks/>
        public void GetStatisticsExAsync(object userState) {
            if ((this.GetStatisticsExOperationCompleted == null)) {
                this.GetStatisticsExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetStatisticsExOperationCompleted);
            }
            this.InvokeAsync("GetStatisticsEx", new object[0], this.GetStatisticsExOperationCompleted, userState);
        }
        
        private void OnGetStatisticsExOperationCompleted(object arg) {
            if ((this.GetStatisticsExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetStatisticsExCompleted(this, new GetStatisticsExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/PerformAnnonymousTask", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string PerformAnnonymousTask(int taskId, string arguments) {
            object[] results = this.Invoke("PerformAnnonymousTask", new object[] {
                        taskId,
                        arguments});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void PerformAnnonymousTaskAsync(int taskId, string arguments) {
            this.PerformAnnonymousTaskAsync(taskId, arguments, null);
        }
        
        /// <remarks/>
        public void PerformAnnonymousTaskAsync(int taskId, string arguments, object userState) {
            if ((this.PerformAnnonymousTaskOperationCompleted == null)) {
                this.PerformAnnonymousTaskOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPerformAnnonymousTaskOperationCompleted);
            }
            this.InvokeAsync("PerformAnnonymousTask", new object[] {
                        taskId,
                        arguments}, this.PerformAnnonymousTaskOperationCompleted, userState);
        }
        
        private void OnPerformAnnonymousTaskOperationCompleted(object arg) {
            if ((this.PerformAnnonymousTaskCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PerformAnnonymousTaskCompleted(this, new PerformAnnonymousTaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetExtraInformation", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetExtraInformation(string action, string query) {
            object[] results = this.Invoke("GetExtraInformation", new object[] {
                        action,
                        query});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetExtraInformationAsync(string action, string query) {
            this.GetExtraInformationAsync(action, query, null);
        }
        
        /// <remarks/>
        public void GetExtraInformationAsync(string action, string query, object userState) {
            if ((this.GetExtraInformationOperationCompleted == null)) {
                this.GetExtraInformationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetExtraInformationOperationCompleted);
            }
            this.InvokeAsync("GetExtraInformation", new object[] {
                        action,
                        query}, this.GetExtraInformationOperationCompleted, userState);
        }
        
        private void OnGetExtraInformationOperationCompleted(object arg) {
            if ((this.GetExtraInformationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetExtraInformationCompleted(this, new GetExtraInformationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/RunMaintenanceTask", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string RunMaintenanceTask(string emailAddress, string password, string key, int taskId) {
            object[] results = this.Invoke("RunMaintenanceTask", new object[] {
                        emailAddress,
                        password,
                        key,
                        taskId});
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void RunMaintenanceTaskAsync(string emailAddress, string password, string key, int taskId) {
            this.RunMaintenanceTaskAsync(emailAddress, password, key, taskId, null);
        }
        
        /// <remarks/>
        public void RunMaintenanceTaskAsync(string emailAddress, string password, string key, int taskId, object userState) {
            if ((this.RunMaintenanceTaskOperationCompleted == null)) {
                this.RunMaintenanceTaskOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRunMaintenanceTaskOperationCompleted);
            }
            this.InvokeAsync("RunMaintenanceTask", new object[] {
                        emailAddress,
                        password,
                        key,
                        taskId}, this.RunMaintenanceTaskOperationCompleted, userState);
        }
        
        private void OnRunMaintenanceTaskOperationCompleted(object arg) {
            if ((this.RunMaintenanceTaskCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.RunMaintenanceTaskCompleted(this, new RunMaintenanceTaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/SyncEx", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int SyncEx(long key, long challange) {
            object[] results = this.Invoke("SyncEx", new object[] {
                        key,
                        challange});
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void SyncExAsync(long key, long challange) {
            this.SyncExAsync(key, challange, null);
        }
        
        /// <remarks/>
        public void SyncExAsync(long key, long challange, object userState) {
            if ((this.SyncExOperationCompleted == null)) {
                this.SyncExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSyncExOperationCompleted);
            }
            this.InvokeAsync("SyncEx", new object[] {
                        key,
                        challange}, this.SyncExOperationCompleted, userState);
        }
        
        private void OnSyncExOperationCompleted(object arg) {
            if ((this.SyncExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SyncExCompleted(this, new SyncExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetServerConfig", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string GetServerConfig() {
            object[] results = this.Invoke("GetServerConfig", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void GetServerConfigAsync() {
            this.GetServerConfigAsync(null);
        }
        
        /// <remarks/>
        public void GetServerConfigAsync(object userState) {
            if ((this.GetServerConfigOperationCompleted == null)) {
                this.GetServerConfigOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServerConfigOperationCompleted);
            }
            this.InvokeAsync("GetServerConfig", new object[0], this.GetServerConfigOperationCompleted, userState);
        }
        
        private void OnGetServerConfigOperationCompleted(object arg) {
            if ((this.GetServerConfigCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServerConfigCompleted(this, new GetServerConfigCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/Sync", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public void Sync(long key) {
            this.Invoke("Sync", new object[] {
                        key});
        }
        
        /// <remarks/>
        public void SyncAsync(long key) {
            this.SyncAsync(key, null);
        }
        
        /// <remarks/>
        public void SyncAsync(long key, object userState) {
            if ((this.SyncOperationCompleted == null)) {
                this.SyncOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSyncOperationCompleted);
            }
            this.InvokeAsync("Sync", new object[] {
                        key}, this.SyncOperationCompleted, userState);
        }
        
        private void OnSyncOperationCompleted(object arg) {
            if ((this.SyncCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SyncCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/Ping", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public string Ping() {
            object[] results = this.Invoke("Ping", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void PingAsync() {
            this.PingAsync(null);
        }
        
        /// <remarks/>
        public void PingAsync(object userState) {
            if ((this.PingOperationCompleted == null)) {
                this.PingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPingOperationCompleted);
            }
            this.InvokeAsync("Ping", new object[0], this.PingOperationCompleted, userState);
        }
        
        private void OnPingOperationCompleted(object arg) {
            if ((this.PingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PingCompleted(this, new PingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.occultation-service.example/OccultWatcher/GetVersion", RequestNamespace="http://www.occultation-service.example/OccultWatcher", ResponseNamespace="http://www.occultation-service.example/OccultWatcher", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [System.Web.Services.Protocols.SoapHeaderAttribute("OPClientHeaderValue")]
        public int GetVersion() {
            object[] results = this.Invoke("GetVersion", new object[0]);
            return ((int)(results[0]));
        }
        
        /// <remarks/>
        public void GetVersionAsync() {
            this.GetVersionAsync(null);
        }
        
        /// <remarks/>
        public void GetVersionAsync(object userState) {
            if ((this.GetVersionOperationCompleted == null)) {
                this.GetVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVersionOperationCompleted);
            }
            this.InvokeAsync("GetVersion", new object[0], this.GetVersionOperationCompleted, userState);
        }
        
        private void OnGetVersionOperationCompleted(object arg) {
            if ((this.GetVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVersionCompleted(this, new GetVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
