/*
 * Provides a base for instrument drivers. Initialize parses a semicolon-separated key=value string
 * into the Simulate, RangeCheck and Cache flags, stores the resource name, and sets Initialized
 * only when simulating. Close, Reset, ResetCache and QueryId are empty virtual hooks. An explicit
 * Dispose calls Close only for an initialized device and logs any exception as a trace warning
 * instead of rethrowing.
 */
using System;

namespace Peldenor.Devices
{
    public class DeviceBase : IDisposable
    {
        ~DeviceBase()
        {
            // Passing false means Close is never called from the finalizer.
            Dispose(false);
        }

        #region Properties
        public virtual bool Initialized { get; protected set; }
        public virtual bool Simulate { get; set; }
        public virtual bool RangeCheck { get; set; }
        public virtual bool Cache { get; set; }
        public string ResourceName { get; protected set; }
        #endregion
        #region Public Operations
        public virtual void Initialize(string resourceName, bool idQuery, bool reset, string options)
        {
            // Parsing must come first, because ParseOptions resets Simulate to false before
            // reading the string.
            ParseOptions(options);

            ResourceName = resourceName;

            // A non-simulated device stays uninitialized here, so a derived driver must set
            // Initialized itself or Dispose will skip Close.
            if (Simulate == true)
            {
                Initialized = true;
            }
        }

        public virtual void Close()
        {
        }
        #region IDriverOperation Operations
        public virtual void ResetCache()
        {
        }

        public virtual void Reset()
        {
        }
        #endregion

        #region IDriverIdentity Operations
        public virtual void QueryId()
        {
        }
        #endregion
 
        #endregion
        #region IDisposable Operations
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == true && Initialized == true)
            {
                try
                {
                    Close();
                }
                catch (Exception ex)
                {
                    Tracing.DeviceSource.TraceEvent(System.Diagnostics.TraceEventType.Warning,
                        0,
                        "Exception in DeviceBase.Dispose(bool): " + Environment.NewLine + ex.ToString());
                }
            }
        }
        #endregion

        #region Private Operations
        protected virtual void ParseOptions(string options)
        {
            // Defaults are reapplied on every call, so a key missing from the string never keeps
            // an earlier value.
            RangeCheck = false;
            Simulate = false;
            Cache = true;

            if (String.IsNullOrEmpty(options))
            {
                return;
            }

            string[] optionParts = options.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string optionPart in optionParts)
            {
                // A limit of 2 keeps later '=' signs in the value, so "Simulate=a=b" gives "a=b".
                // Parts without a key or value yield one element and are skipped.
                string[] optionArray = optionPart.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (optionArray.Length == 2)
                {
                    // Keys are not trimmed, so " Simulate=1" matches no case.
                    string option = optionArray[0].ToUpperInvariant();

                    switch (option)
                    {
                        case "SIMULATE":
                            string simulateValue = optionArray[1].ToUpperInvariant();
                            // The value is compared without regard to case. Any other value, such
                            // as "yes", sets false.
                            Simulate = (simulateValue == "1" || simulateValue == "TRUE" || simulateValue == "VI_TRUE");
                            break;
                        case "RANGECHECK":
                            string rangeCheckValue = optionArray[1].ToUpperInvariant();
                            RangeCheck = (rangeCheckValue == "1" || rangeCheckValue == "TRUE" || rangeCheckValue == "VI_TRUE");
                            break;
                        case "CACHE":
                            string cacheValue = optionArray[1].ToUpperInvariant();
                            Cache = (cacheValue == "1" || cacheValue == "TRUE" || cacheValue == "VI_TRUE");
                            break;
                        // Unknown keys are ignored without error.
                        default:
                            break;
                    }
                }
            }
        }
        #endregion
    }
}
