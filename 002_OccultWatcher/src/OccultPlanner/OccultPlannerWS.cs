#pragma warning disable 1591

namespace OccultWatcher.OccultPlanner {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using Microsoft.Web.Services3;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void AnnounceSiteCompletedEventHandler(object sender, AnnounceSiteCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void AnnounceSiteExCompletedEventHandler(object sender, AnnounceSiteExCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void AnnounceSiteEx2CompletedEventHandler(object sender, AnnounceSiteEx2CompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void CancelSubmittedSiteCompletedEventHandler(object sender, CancelSubmittedSiteCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void CreateOrUpdateAccountCompletedEventHandler(object sender, CreateOrUpdateAccountCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void ActivateAccountCompletedEventHandler(object sender, ActivateAccountCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetAccountInfoCompletedEventHandler(object sender, GetAccountInfoCompletedEventArgs e);
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.17929")]
    public delegate void GetAllEventsInfoCompletedEventHandler(object sender, GetAllEventsInfoCompletedEventArgs e);
}

#pragma warning restore 1591
