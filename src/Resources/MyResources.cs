#pragma warning disable 1591

namespace RemoteCalendar.Resources {
    using System;
    
    
    /// <summary>
    ///   Ej klassad, strongly typed resursklass, för att leta upp lokaliserade strängar m.m.
    /// </summary>
    // Den här klassen har skapats automatiskt av StronglyTypedResourceBuilder
    // -klassen (StronglyTypedResourceBuilder) via ett verktyg som t.ex. ResGen eller Visual Studio.
    // Om du vill lägga till eller ta bort en medlem redigerar du .ResX-filen och kör sedan ResGen
    // på nytt med /str alternativet eller bygger om ditt VS-projekt.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MyResources {
        
        /// <summary>
        /// Filled on first use by the ResourceManager property and reused afterwards.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null means lookups use the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MyResources() {
        }
        
        /// <summary>
        ///   Returnerar den cachelagrade ResourceManager-instans som används av den här klassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Creates the manager on first access only; the check is not locked, so two threads
            // may each create one, and whichever is stored last is kept.
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RemoteCalendar.Resources.MyResources", typeof(MyResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Åsidosätter egenskapen CurrentUICulture för den aktuella strängen i alla resurssträngars
        ///   konversion genom att använda den här strängade, typade resursklassen.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar 1 Hour.
        /// </summary>
        internal static string STR1Hour {
            get {
                return ResourceManager.GetString("STR1Hour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar 2 Hours.
        /// </summary>
        internal static string STR2Hours {
            get {
                return ResourceManager.GetString("STR2Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar 4 Hours.
        /// </summary>
        internal static string STR4Hours {
            get {
                return ResourceManager.GetString("STR4Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar 8 Hours.
        /// </summary>
        internal static string STR8Hours {
            get {
                return ResourceManager.GetString("STR8Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Om.
        /// </summary>
        internal static string STRAbout {
            get {
                return ResourceManager.GetString("STRAbout", resourceCulture);
            }
        }
        
        internal static string STRASUSTec {
            get {
                return ResourceManager.GetString("STRASUSTec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Automatic.
        /// </summary>
        internal static string STRAutomatic {
            get {
                return ResourceManager.GetString("STRAutomatic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Both.
        /// </summary>
        internal static string STRBiDirection {
            get {
                return ResourceManager.GetString("STRBiDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Avbryt.
        /// </summary>
        internal static string STRCancel {
            get {
                return ResourceManager.GetString("STRCancel", resourceCulture);
            }
        }
        
        internal static string STRCopyright {
            get {
                return ResourceManager.GetString("STRCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Data Request Failed!.
        /// </summary>
        internal static string STRDataReqFailed {
            get {
                return ResourceManager.GetString("STRDataReqFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Direction:.
        /// </summary>
        internal static string STRDirection {
            get {
                return ResourceManager.GetString("STRDirection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Synchronization completed!.
        /// </summary>
        internal static string STRDone {
            get {
                return ResourceManager.GetString("STRDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Duplicate events.
        /// </summary>
        internal static string STRDuplicateItems {
            get {
                return ResourceManager.GetString("STRDuplicateItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Synchronization failed.
        /// </summary>
        internal static string STRFailed {
            get {
                return ResourceManager.GetString("STRFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Failed to sync.
        /// </summary>
        internal static string STRFailedToSync {
            get {
                return ResourceManager.GetString("STRFailedToSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar 30 Min.
        /// </summary>
        internal static string STRHalfHour {
            get {
                return ResourceManager.GetString("STRHalfHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Invalid Username and/or Password.
        /// </summary>
        internal static string STRInvalidAccount {
            get {
                return ResourceManager.GetString("STRInvalidAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Keep device in case of duplicate events.
        /// </summary>
        internal static string STRKeepItemsOnDevice {
            get {
                return ResourceManager.GetString("STRKeepItemsOnDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Last Update.
        /// </summary>
        internal static string STRLastUpdated {
            get {
                return ResourceManager.GetString("STRLastUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Log In.
        /// </summary>
        internal static string STRLogIn {
            get {
                return ResourceManager.GetString("STRLogIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Manual.
        /// </summary>
        internal static string STRManual {
            get {
                return ResourceManager.GetString("STRManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar OK.
        /// </summary>
        internal static string STROK {
            get {
                return ResourceManager.GetString("STROK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Local to Remote Cal.
        /// </summary>
        internal static string STROnlyLocal2Remote {
            get {
                return ResourceManager.GetString("STROnlyLocal2Remote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Remote Cal to Local.
        /// </summary>
        internal static string STROnlyRemote2Local {
            get {
                return ResourceManager.GetString("STROnlyRemote2Local", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Options.
        /// </summary>
        internal static string STROption {
            get {
                return ResourceManager.GetString("STROption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Password.
        /// </summary>
        internal static string STRPassword {
            get {
                return ResourceManager.GetString("STRPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Remote Calendar.
        /// </summary>
        internal static string STRRemoteCalendar {
            get {
                return ResourceManager.GetString("STRRemoteCalendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Replace device with cloud in case of duplicate events.
        /// </summary>
        internal static string STRReplaceItemsOnDevice {
            get {
                return ResourceManager.GetString("STRReplaceItemsOnDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Setting.
        /// </summary>
        internal static string STRSetting {
            get {
                return ResourceManager.GetString("STRSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Set up Account.
        /// </summary>
        internal static string STRSetUpAccount {
            get {
                return ResourceManager.GetString("STRSetUpAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Sync. now.
        /// </summary>
        internal static string STRSync {
            get {
                return ResourceManager.GetString("STRSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Connection failed!.
        /// </summary>
        internal static string STRSyncConnFailed {
            get {
                return ResourceManager.GetString("STRSyncConnFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Synchronization.
        /// </summary>
        internal static string STRSynchronization {
            get {
                return ResourceManager.GetString("STRSynchronization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Synchronization Period:.
        /// </summary>
        internal static string STRSynchronizationPeriod {
            get {
                return ResourceManager.GetString("STRSynchronizationPeriod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Synchronizing....
        /// </summary>
        internal static string STRSynchronizing {
            get {
                return ResourceManager.GetString("STRSynchronizing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Syncing data....
        /// </summary>
        internal static string STRSyncingData {
            get {
                return ResourceManager.GetString("STRSyncingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Upload.
        /// </summary>
        internal static string STRUpload {
            get {
                return ResourceManager.GetString("STRUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Connection failed!.
        /// </summary>
        internal static string STRUploadConnFailed {
            get {
                return ResourceManager.GetString("STRUploadConnFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Upload failed!.
        /// </summary>
        internal static string STRUploadFailed {
            get {
                return ResourceManager.GetString("STRUploadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Uploading....
        /// </summary>
        internal static string STRUploading {
            get {
                return ResourceManager.GetString("STRUploading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Uploading data....
        /// </summary>
        internal static string STRUploadingData {
            get {
                return ResourceManager.GetString("STRUploadingData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Upload to Google....
        /// </summary>
        internal static string STRUploadToGoogle {
            get {
                return ResourceManager.GetString("STRUploadToGoogle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Username.
        /// </summary>
        internal static string STRUserName {
            get {
                return ResourceManager.GetString("STRUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar Version 1.0.2.6.
        /// </summary>
        internal static string STRVersion {
            get {
                return ResourceManager.GetString("STRVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letar upp en lokaliserad sträng som liknar View Calendar Event.
        /// </summary>
        internal static string STRViewCalendarEvent {
            get {
                return ResourceManager.GetString("STRViewCalendarEvent", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
