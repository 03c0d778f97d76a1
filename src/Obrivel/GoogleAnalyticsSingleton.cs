namespace Obrivel
{
    using UnityEngine;

    /// <summary>
    /// Wraps the one GoogleAnalyticsV4 in the scene so callers can log without holding a reference
    /// to it.
    /// </summary>
    public class GoogleAnalyticsSingleton : Singleton<GoogleAnalyticsSingleton>
    {
        /// <summary>
        /// Stays null until Initialize runs; every logging method below then returns without
        /// logging.
        /// </summary>
        private GoogleAnalyticsV4 googleAnalytics;

        /// <summary>
        /// Protected the GoogleAnalyticsSingleton from being constructed with the "new".
        /// </summary>
        protected GoogleAnalyticsSingleton()
        {
        }

        /// <summary>
        /// Initializes/assign googleAnalytics.
        /// </summary>
        public void Initialize()
        {
            // Finds the first GoogleAnalyticsV4 in the loaded scenes, so one must exist before
            // this is called.
            this.googleAnalytics = Object.FindObjectOfType<GoogleAnalyticsV4>();

            // This line has no null check, so Initialize throws if no GoogleAnalyticsV4 is
            // present.
            this.googleAnalytics.DispatchHits();
        }
        /// <summary>
        /// Starts a new session for Google Analytics.
        /// assign to GoogleAnalyticsV4.StartSession()
        /// </summary>
        public void StartSession()
        {
            // Guards against Initialize never having run or having found nothing.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.StartSession();
        }
        /// <summary>
        /// Stops the current Google Analytics session.
        /// assign to googleAnalytics.StopSession()
        /// </summary>
        public void StopSession()
        {
            // Same guard as StartSession; with no tracker, stopping does nothing.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.StopSession();
        }
        /// <summary>
        /// Logs the name of the current screen as seen by the user.
        /// assign in to googleAnalytics.LogScreen()
        /// </summary>
        public void LogScreen()
        {
            // Without a tracker, screen views are dropped silently and not queued.
            if (this.googleAnalytics == null)
            {
                return;
            }

            // The screen name is always the active scene name, so each scene counts as one screen.
            this.googleAnalytics.LogScreen(Util.SceneHelper.GetActiveSceneName());
        }
        /// <summary>
        /// Logs an event hit.
        /// assigned to googleAnalytics.LogEvent();
        /// </summary>
        /// <param name="inEvent">In event.</param>
        public void LogEvent(EventHitBuilder inEvent)
        {
            // Event hits are dropped when no tracker is assigned.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.LogEvent(inEvent);
        }
        /// <summary>
        /// Logs an event hit. (This function is overload version)
        /// assigned to googleAnalytics.LogEvent()
        /// </summary>
        /// <param name="inCategory">Describes the Category that was interacted with.</param>
        /// <param name="inAction">This is used to describe the interaction (ie, touched, swiped, etc).</param>
        /// <param name="inLabel">The label parameter is used for additional context on the action.</param>
        /// <param name="inValue">Is a non-negative integer that represents an additional value associated with the event (money spent, time waited, etc.).</param>
        public void LogEvent(string inCategory, string inAction, string inLabel, long inValue = 0)
        {
            // Same guard for the overload that takes the separate event fields.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.LogEvent(inCategory, inAction, inLabel, inValue);
        }
        /// <summary>
        /// Logs a timing hit.
        /// assigned to googleAnalytics.LogTiming();
        /// </summary>
        /// <param name="inCategory">Specifies the category of the timing.</param>
        /// <param name="inInterval">Specifies the sample set (or interval) value in milliseconds of the time.</param>
        /// <param name="inName">Specifies the variable name of the timing.</param>
        /// <param name="inLabel">Specifies the label of the timing.</param>
        public void LogTiming(string inCategory, long inInterval, string inName, string inLabel)
        {
            // Timing hits are dropped when no tracker is assigned.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.LogTiming(inCategory, inInterval, inName, inLabel);
        }
        /// <summary>
        /// Logs a timing hit.
        /// assigned to googleAnalytics.LogTiming()
        /// </summary>
        /// <param name="inBuilder">In builder.</param>
        public void LogTiming(TimingHitBuilder inBuilder)
        {
            // Same guard for the builder overload.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.LogTiming(inBuilder);
        }
        /// <summary>
        /// This function is overloaded version.
        /// Logs a transaction hit.
        /// assign in googleAnalytics.LogTransaction();
        /// </summary>
        /// <param name="inID">A unique identifier for the transaction.</param>
        /// <param name="inAffiliation">specifies the store or affiliation from which this transaction occurred.</param>
        /// <param name="inRevenue">specifies the total revenue or grand total associated with the transaction. This value should include any shipping or tax costs.</param>
        /// <param name="inTax">specifies the total tax associated with the transaction.</param>
        /// <param name="inShipping">specifies the total shipping cost of the transaction.</param>
        /// <param name="inCode">specifies the currency code for the transaction</param>
        public void LogTransaction(string inID, string inAffiliation, float inRevenue, float inTax, float inShipping, string inCode)
        {
            // Purchase hits are dropped when no tracker is assigned, so revenue goes unreported in
            // that case.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.LogTransaction(inID, inAffiliation, inRevenue, inTax, inShipping, inCode);
        }
        /// <summary>
        /// Logs a transaction hit.
        /// assigned googleAnalytics.LogTransaction()
        /// </summary>
        /// <param name="inBuilder"></param>
        public void LogTransaction(TransactionHitBuilder inBuilder)
        {
            // Same guard for the builder overload.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.LogTransaction(inBuilder);
        }
        /// <summary>
        /// Logs an item hit.
        /// assigned to googleAnalytics.LogItem()
        /// </summary>
        /// <param name="inBuilder"></param>
        public void LogItem(ItemHitBuilder inBuilder)
        {
            // Item hits are dropped when no tracker is assigned.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.LogItem(inBuilder);
        }
        /// <summary>
        /// Logs an item hit. This function is overloaded version.
        /// assigned googleAnalytics.LogItem()
        /// </summary>
        /// <param name="inID">specifies the item's transaction ID.</param>
        /// <param name="inName">Specifies the name of the item.</param>
        /// <param name="inSKU">Specifies the SKU or item code.</param>
        /// <param name="inCategory">Specifies the category that the item belongs to.</param>
        /// <param name="inPrice">Specifies the unit price of the item.</param>
        /// <param name="inQuantity">Specifies the number of product items.</param>
        public void LogItem(string inID, string inName, string inSKU, string inCategory, double inPrice, long inQuantity)
        {
            // Same guard for the overload that takes the separate item fields.
            if (this.googleAnalytics == null)
            {
                return;
            }

            this.googleAnalytics.LogItem(inID, inName, inSKU, inCategory, inPrice, inQuantity);
        }
        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public void Dispose()
        {
            // Logs a warning on every call, even when there is nothing to dispose.
            Debug.LogWarning("GoogleAnalyticsSingleton Dispose() called.");

            // Without a tracker there is nothing to release.
            if (this.googleAnalytics == null)
            {
                return;
            }

            // After this call the field still points at the disposed tracker, so later calls still
            // reach it.
            this.googleAnalytics.Dispose();
        }
    }
}
