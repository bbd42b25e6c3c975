/*
 * Declares the completion-callback delegates and the typed event arguments for asynchronous calls
 * to the planner service. Every delegate takes a sender and an arguments object. Operations
 * without a return value use plain AsyncCompletedEventArgs, while every other operation has its
 * own arguments class that keeps the reply array and exposes element 0 through a typed Result.
 * Result first calls RaiseExceptionIfNecessary, so reading it after a failed or cancelled call
 * throws instead of returning a default. All constructors are internal, so these arguments are
 * produced inside this assembly and only consumed by handlers.
 */
namespace OccultWatcher.OccultPlanner3 {
    // The event delegates and result arguments of the ServiceWse proxy (the rest of its generated Reference.cs).

    public delegate void CreateOrUpdateAccountCompletedEventHandler(object sender, CreateOrUpdateAccountCompletedEventArgs e);

    /// <summary>
    /// Pairs with ChangeAccountEmailCompletedEventArgs, whose Result is a bool.
    /// </summary>
    public delegate void ChangeAccountEmailCompletedEventHandler(object sender, ChangeAccountEmailCompletedEventArgs e);

    public delegate void DeleteAccountCompletedEventHandler(object sender, DeleteAccountCompletedEventArgs e);

    public delegate void GetServiceTraceCompletedEventHandler(object sender, GetServiceTraceCompletedEventArgs e);

    /// <summary>
    /// The arguments type here is the OccultPlanner3 ActivateAccountCompletedEventArgs, not the
    /// class of the same name in OccultWatcher.OccultPlanner.
    /// </summary>
    public delegate void ActivateAccountCompletedEventHandler(object sender, ActivateAccountCompletedEventArgs e);

    public delegate void GetAccountInfoCompletedEventHandler(object sender, GetAccountInfoCompletedEventArgs e);

    /// <summary>
    /// This is a void operation, so the handler gets plain AsyncCompletedEventArgs. It learns of
    /// failure only through Error and Cancelled and has no Result to read.
    /// </summary>
    public delegate void UpdateAccountSettingsCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// AnnounceSite through AnnounceSiteEx4 each have their own delegate and arguments type, even
    /// though all carry an int. A delegate instance of one type cannot be subscribed to another's
    /// event, though the same method can be wrapped in either.
    /// </summary>
    public delegate void AnnounceSiteCompletedEventHandler(object sender, AnnounceSiteCompletedEventArgs e);

    public delegate void AnnounceSiteExCompletedEventHandler(object sender, AnnounceSiteExCompletedEventArgs e);

    public delegate void AnnounceSiteEx2CompletedEventHandler(object sender, AnnounceSiteEx2CompletedEventArgs e);

    public delegate void AnnounceSiteEx3CompletedEventHandler(object sender, AnnounceSiteEx3CompletedEventArgs e);

    public delegate void AnnounceSiteEx4CompletedEventHandler(object sender, AnnounceSiteEx4CompletedEventArgs e);

    /// <summary>
    /// UpdateSite and UpdateSite2 are distinct types, each with an int Result.
    /// </summary>
    public delegate void UpdateSiteCompletedEventHandler(object sender, UpdateSiteCompletedEventArgs e);

    public delegate void UpdateSite2CompletedEventHandler(object sender, UpdateSite2CompletedEventArgs e);

    public delegate void ReportObservationCompletedEventHandler(object sender, ReportObservationCompletedEventArgs e);

    public delegate void CancelSubmittedSiteCompletedEventHandler(object sender, CancelSubmittedSiteCompletedEventArgs e);

    public delegate void GetSubmittedSitesCompletedEventHandler(object sender, GetSubmittedSitesCompletedEventArgs e);

    public delegate void GetSubmittedSites2CompletedEventHandler(object sender, GetSubmittedSites2CompletedEventArgs e);

    /// <summary>
    /// Like UpdateAccountSettings, this carries no result, only completion, error and cancellation.
    /// </summary>
    public delegate void UpdateServerPredictionCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    public delegate void GetSubmittedSitesCountCompletedEventHandler(object sender, GetSubmittedSitesCountCompletedEventArgs e);

    /// <summary>
    /// The feed list and each feed's configuration arrive as strings, through the two arguments
    /// types used here and below.
    /// </summary>
    public delegate void GetAvailableFeedsCompletedEventHandler(object sender, GetAvailableFeedsCompletedEventArgs e);

    public delegate void GetFeedConfigCompletedEventHandler(object sender, GetFeedConfigCompletedEventArgs e);

    public delegate void GetAllEventsInfoCompletedEventHandler(object sender, GetAllEventsInfoCompletedEventArgs e);

    public delegate void GetStatisticsExCompletedEventHandler(object sender, GetStatisticsExCompletedEventArgs e);

    /// <summary>
    /// The delegate name keeps the operation's own spelling, since it must match
    /// PerformAnnonymousTaskCompletedEventArgs.
    /// </summary>
    public delegate void PerformAnnonymousTaskCompletedEventHandler(object sender, PerformAnnonymousTaskCompletedEventArgs e);

    public delegate void GetExtraInformationCompletedEventHandler(object sender, GetExtraInformationCompletedEventArgs e);

    public delegate void RunMaintenanceTaskCompletedEventHandler(object sender, RunMaintenanceTaskCompletedEventArgs e);

    /// <summary>
    /// SyncEx reports an int result, while Sync below uses plain AsyncCompletedEventArgs because it
    /// returns nothing.
    /// </summary>
    public delegate void SyncExCompletedEventHandler(object sender, SyncExCompletedEventArgs e);

    public delegate void GetServerConfigCompletedEventHandler(object sender, GetServerConfigCompletedEventArgs e);

    public delegate void SyncCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// Ping's Result is a string, while GetVersion's below is an int.
    /// </summary>
    public delegate void PingCompletedEventHandler(object sender, PingCompletedEventArgs e);

    public delegate void GetVersionCompletedEventHandler(object sender, GetVersionCompletedEventArgs e);

    /// <summary>
    /// Same shape as every class after it: it stores the reply array and exposes element 0 typed as
    /// the operation's return.
    /// </summary>
    public class CreateOrUpdateAccountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The reply array is set once in the constructor and never replaced, so Result always
        /// reads the values from the moment the call completed.
        /// </summary>
        private object[] results;

        /// <summary>
        /// Exception, cancelled and userState go to the base class. userState is whatever object
        /// the caller attached to the asynchronous call, handed back unchanged for matching replies
        /// to requests.
        /// </summary>
        internal CreateOrUpdateAccountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // If Error is set this throws a TargetInvocationException whose InnerException is
                // that error. If Cancelled is true it throws an InvalidOperationException. Only
                // when both are clear is the array read.
                this.RaiseExceptionIfNecessary();
                // A reference cast, so a null element gives a null string instead of an exception.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Its Result unboxes a bool, so the element must be exactly a boxed bool.
    /// </summary>
    public class ChangeAccountEmailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ChangeAccountEmailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                // For a boxed true this returns true. A null element would throw a
                // NullReferenceException, not produce false.
                return ((bool)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Has the same bool pattern as ChangeAccountEmailCompletedEventArgs.
    /// </summary>
    public class DeleteAccountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal DeleteAccountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Its Result is a string, returned as is.
    /// </summary>
    public class GetServiceTraceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetServiceTraceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Duplicates the name of a class in OccultWatcher.OccultPlanner, and both namespaces' versions
    /// have a bool Result.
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
    /// Has a string Result, under the same throw-before-read rule.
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
    /// The first of the five announce variants, all of them with int results.
    /// </summary>
    public class AnnounceSiteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal AnnounceSiteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                // An int unboxing. An element of any other boxed numeric type, such as long or
                // short, throws an InvalidCastException.
                return ((int)(this.results[0]));
            }
        }
    }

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
    /// Added for AnnounceSiteEx3, and identical in shape to the Ex and Ex2 classes.
    /// </summary>
    public class AnnounceSiteEx3CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal AnnounceSiteEx3CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Added for AnnounceSiteEx4, and also returning an int.
    /// </summary>
    public class AnnounceSiteEx4CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal AnnounceSiteEx4CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// UpdateSite's int reply is exposed unchanged.
    /// </summary>
    public class UpdateSiteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateSiteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// UpdateSite2 keeps its own class even though the shape is identical.
    /// </summary>
    public class UpdateSite2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal UpdateSite2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// ReportObservation also answers with an int.
    /// </summary>
    public class ReportObservationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal ReportObservationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Holds a bool Result, as in the OccultWatcher.OccultPlanner class of the same name.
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
                return ((bool)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Exposes the submitted sites as a single string.
    /// </summary>
    public class GetSubmittedSitesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetSubmittedSitesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// GetSubmittedSites2 also returns a string, through its own type.
    /// </summary>
    public class GetSubmittedSites2CompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetSubmittedSites2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// The count comes back as an int, while the list type above returns a string.
    /// </summary>
    public class GetSubmittedSitesCountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetSubmittedSitesCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// GetAvailableFeeds' string reply is returned without parsing.
    /// </summary>
    public class GetAvailableFeedsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetAvailableFeedsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Carries one feed's configuration string.
    /// </summary>
    public class GetFeedConfigCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetFeedConfigCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Carries the string reply of GetAllEventsInfo.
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

    /// <summary>
    /// GetStatisticsEx's string result.
    /// </summary>
    public class GetStatisticsExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetStatisticsExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// The class name keeps the operation's spelling so it matches its delegate.
    /// </summary>
    public class PerformAnnonymousTaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal PerformAnnonymousTaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Holds a string Result.
    /// </summary>
    public class GetExtraInformationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetExtraInformationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// RunMaintenanceTask replies with a string, exposed here.
    /// </summary>
    public class RunMaintenanceTaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal RunMaintenanceTaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Unlike Sync, SyncEx yields a value, so it needs this class.
    /// </summary>
    public class SyncExCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal SyncExCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Unboxes to int under the same exact-type rule as the other int results.
                return ((int)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Holds a string Result for the server configuration call.
    /// </summary>
    public class GetServerConfigCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetServerConfigCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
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
    /// Ping's reply is a string rather than a bool.
    /// </summary>
    public class PingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal PingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null reply element reaches the handler as null.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// GetVersion's asynchronous result is an int, as in the blocking GetVersion of
    /// OccultWatcher.OccultPlanner.Service.
    /// </summary>
    public class GetVersionCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetVersionCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Reading Result on a cancelled call throws an InvalidOperationException, so a cancelled
        /// version check must be tested through Cancelled.
        /// </summary>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A boxed int such as 2 unboxes to 2. Any other element type throws.
                return ((int)(this.results[0]));
            }
        }
    }

}
