/*
 * Posts named analytics events without making the caller wait. Each public method chooses an event
 * name and builds a fresh NameValueCollection of fields, and the private overload hands that
 * collection to a BackgroundWorker. On the worker thread, Send reads HwSw.txt again and adds the
 * event name, version and licence type. It then uploads the pairs as an HTTP form. Every exception
 * in Send is swallowed, so a missing file or an endpoint that does not answer just drops that one
 * event.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Net;

namespace Dependencies
{
    /// <summary>
    /// Sends the program's analytics events. Each event carries the version and licence type from
    /// HwSw.txt and goes by HTTP to the analytics endpoint; a send that fails is dropped.
    /// </summary>
    public class MixPanelHandler
    {
        private const string AnalyticsUrl = "http://analytics.example/track";

        /// <summary>
        /// Event names for the one-argument BackgroundWorkerMixPanel; they are instance fields, so
        /// a caller needs a MixPanelHandler to read them.
        /// </summary>
        public readonly string BtnClose = "Close";
        public readonly string BtnTrial = "Continue with Trial";
        public readonly string BtnBuyNow = "Buy Now";
        public readonly string BtnActivate = "Activate";
        public readonly string BtnActivateMenu = "Menu Activate";
        public readonly string BtnDashboard = "Dashboard";
        public readonly string BtnExport = "Export";
        public readonly string BtnNewScan = "New Scan";
        public readonly string BtnHelp = "Help";
        public readonly string BtnFeedbackMenu = "Menu Feedback";
        public readonly string BtnFeedbackSend = "Feedback Send";
        public readonly string BtnShare = "Share";
        public readonly string DriverFail = "Driver Fail";
        public readonly string SetHwSwInfo = "Start";
        public readonly string MainScreenSucceded = "Main Screen Succeeded";
        public readonly string DatabaseAllSucceded = "Database Succeeded";
        public readonly string DbIsEmpty = "Database Empty";
        public readonly string DatabaseFailDisplay = "Database Fail Display";
        public readonly string UnRooted = "Unrooted";

        public void BackgroundWorkerMixPanel(string eventName)
        {
            BackgroundWorkerMixPanel(eventName, new NameValueCollection());
        }

        public void RecognizedDevices(string devices)
        {
            BackgroundWorkerMixPanel("Recognized Devices", new NameValueCollection { { "devices", devices } });
        }

        public void UnhandledExceptions(string message, string stackTrace)
        {
            BackgroundWorkerMixPanel("Unhandled Exception", new NameValueCollection { { "message", message }, { "stackTrace", stackTrace } });
        }

        public void Cancel(string step)
        {
            BackgroundWorkerMixPanel("Cancel", new NameValueCollection { { "step", step } });
        }

        public void Scaned(int deleted, int existing, int contacts)
        {
            BackgroundWorkerMixPanel("Scanned", new NameValueCollection
            {
                { "deleted", deleted.ToString() }, { "existing", existing.ToString() }, { "contacts", contacts.ToString() }
            });
        }

        private void BackgroundWorkerMixPanel(string eventName, NameValueCollection values)
        {
            var worker = new BackgroundWorker();
            // The lambda captures values, and Send adds to it on the worker thread; each public
            // method passes a new collection, so no two sends share one.
            worker.DoWork += (sender, e) => Send(eventName, values);
            worker.RunWorkerAsync();
        }

        private void Send(string eventName, NameValueCollection values)
        {
            try
            {
                var info = new HwSwInfo();
                info.SetFromFile();
                // These keys are added after the caller's own; NameValueCollection.Add appends, so
                // a caller key with the same name would end up holding two values.
                values.Add("event", eventName);
                values.Add("version", info.GetVersion());
                values.Add("licenseType", info.GetLicenseType());
                using (var client = new WebClient())
                {
                    // UploadValues posts the pairs as a form and blocks only this worker until the
                    // server answers.
                    client.UploadValues(AnalyticsUrl, values);
                }
            }
            catch (Exception)
            {
                // Analytics never disturbs the caller.
            }
        }
    }
}
