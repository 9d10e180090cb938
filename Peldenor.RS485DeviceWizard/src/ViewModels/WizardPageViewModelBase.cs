/*
 * Holds the state every wizard page shares and exposes it to WPF bindings; each setter goes
 * through MVVM Light's Set, which raises PropertyChanged only when the value changes. Per-field
 * validation errors live in one dictionary. Derived pages fill it with AddError and empty it with
 * ClearError. WPF reads it through IDataErrorInfo, per field through the indexer and as a summary
 * through Error.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Linq.Expressions;
using Peldenor.RS485DeviceWizard.Resources;

namespace Peldenor.RS485DeviceWizard.ViewModels
{
    public class WizardPageViewModelBase : ViewModelBase, IDataErrorInfo
    {
        string displayName;
        bool isCurrentPage;
        DetectedRS485Info selectedDevice;
        PX409RS485Configuration deviceConfiguration;
        bool isBusy;

        string nextButtonLabel;
        string backButtonLabel;
        string cancelButtonLabel;

        #region Constructors
        public WizardPageViewModelBase() {
            nextButtonLabel = Strings.DefaultNextButtonLabel;
            backButtonLabel = Strings.DefaultBackButtonLabel;
            cancelButtonLabel = Strings.DefaultCancelButtonLabel;

            // Created here so the error helpers and Error can use it without a null check.
            DataErrors = new Dictionary<string, string>();
        }
        #endregion

        #region Properties

        public string DisplayName {
            get { return displayName; }
            set { Set(() => DisplayName, ref displayName, value); }
        }

        public virtual bool IsCurrentPage {
            get { return isCurrentPage; }
            set { Set(() => IsCurrentPage, ref isCurrentPage, value); }
        }

        public virtual DetectedRS485Info SelectedDevice { 
            get { return selectedDevice; }
            set { Set(() => SelectedDevice, ref selectedDevice, value); }
        }

        public virtual PX409RS485Configuration DeviceConfiguration { 
            get { return deviceConfiguration; }
            set { Set(() => DeviceConfiguration, ref deviceConfiguration, value); }
        }

        public string BackButtonLabel { 
            get { return backButtonLabel; }
            set { Set(() => BackButtonLabel, ref backButtonLabel, value); }
        }

        public string CancelButtonLabel { 
            get { return cancelButtonLabel; }
            set { Set(() => CancelButtonLabel, ref cancelButtonLabel, value); }
        }

        public string NextButtonLabel {
            get { return nextButtonLabel; }
            set { Set(() => NextButtonLabel, ref nextButtonLabel, value); }
        }

        public bool IsBusy {
            get { return isBusy; }
            set { Set(() => IsBusy, ref isBusy, value); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The base page has no checks, so it always counts as valid.
        /// </summary>
        public virtual bool IsValid() {
            return true;
        }
        #endregion

        #region IDataErrorInfo

        public  virtual string Error {
            get {
                // Each entry becomes a "Field: message" line, so {"Address": "Out of range"} gives
                // "Address: Out of range"; with no entries the result is an empty string.
                return string.Join(Environment.NewLine, DataErrors.Select(kv => string.Format("{0}: {1}", kv.Key, kv.Value)));
            }
        }

        public virtual string this[string columnName] {
            get {
                string result = string.Empty;
                if (DataErrors != null)
                    DataErrors.TryGetValue(columnName, out result);
                return result;
            }
        }

        protected IDictionary<string, string> DataErrors { get; set; }

        /// <summary>
        /// The member name is taken from a lambda such as () =&gt; Address; a body that is not a
        /// plain member access throws.
        /// </summary>
        protected void AddError<T>(Expression<Func<T>> expression, string error) {
            var body = expression.Body as MemberExpression;
            if (body == null)
                throw new ArgumentException("expression");

            string propertyName = body.Member.Name;
            AddError(propertyName, error);
        }
        protected void AddError(string columnName, string error) {
            string existing = string.Empty;
            // A second error on the same field is appended, so "A" then "B" is stored as "A", a
            // newline, then "B".
            if (DataErrors.TryGetValue(columnName, out existing) && !string.IsNullOrEmpty(existing))
                error = existing + Environment.NewLine + error;
            DataErrors[columnName] = error;
            // Raises a change on Error so a bound summary refreshes; per-field lookups are not
            // re-notified here.
            RaisePropertyChanged(() => Error);
        }

        protected void ClearError(string columnName) {
            // Removing a field that has no entry does nothing, but Error is still re-raised.
            DataErrors.Remove(columnName);
            RaisePropertyChanged(() => Error);
        }

        protected void ClearError<T>(Expression<Func<T>> expression) {
            var body = expression.Body as MemberExpression;
            if (body == null)
                throw new ArgumentException("expression");

            string propertyName = body.Member.Name;
            ClearError(propertyName);
        }
        #endregion
    }
}
