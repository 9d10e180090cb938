/*
 * Serves as the base view-model for wizard pages: it holds page state as change-notifying
 * properties and keeps a map from property name to validation message, which it exposes through
 * IDataErrorInfo. Each setter returns early when the value is unchanged; otherwise it stores the
 * value and raises PropertyChanged through MvvmLight's expression-based RaisePropertyChanged, so
 * bound views refresh. Subclasses record messages with AddError and remove them with ClearError,
 * passing either a property name or a lambda that names the property. Both raise PropertyChanged
 * for Error, so the combined message is re-read. The indexer returns the message for one property,
 * and IsValid reports true unless a subclass overrides it.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System;

namespace Peldenor.UsbhInlineCalibrationWizard.ViewModels
{
    /// <summary>
    /// Common base class for wizards pages
    /// </summary>
    /// <remarks>
    /// Also implements the IDataErrorInfo interface used to handle errors by the GUI.
    /// </remarks>
    public class WizardPageViewModelBase : GalaSoft.MvvmLight.ViewModelBase, IDataErrorInfo
    {
        string displayName;

        bool isCurrentPage;

        DetectedSensorInfo selectedInlineSensor;

        InlineSensorConfiguration sensorConfiguration;

        bool isBusy;

        string nextButtonLabel;

        string backButtonLabel;

        string cancelButtonLabel;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WizardPageViewModelBase()
        {
            // The button labels start from resource strings, so every page shows the default
            // captions until it assigns its own through the label properties.
            nextButtonLabel = Resources.Strings.DefaultNextButtonLabel;
            backButtonLabel = Resources.Strings.DefaultBackButtonLabel;
            cancelButtonLabel = Resources.Strings.DefaultCancelButtonLabel;
            // The dictionary is created here because AddError and ClearError use DataErrors
            // directly, while only the indexer checks it for null.
            DataErrors = new Dictionary<string, string>();
        }

        /// <summary>
        /// Sets and gets the DisplayName property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }

            set
            {
                // String equality compares contents, so assigning an equal string raises no
                // notification.
                if (displayName == value)
                {
                    return;
                }

                displayName = value;
                // The lambda lets the base class take the property name from the expression rather
                // than from a string literal, so renaming the property keeps the notification in
                // step.
                RaisePropertyChanged( () => DisplayName );
            }
        }

        /// <summary>
        /// Sets and gets the IsCurrentPage property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public virtual bool IsCurrentPage
        {
            get
            {
                return isCurrentPage;
            }
            set
            {
                if ( isCurrentPage == value )
                {
                    return;
                }

                // Virtual, so a page can override it to react when it becomes or stops being the
                // page in view.
                isCurrentPage = value;
                RaisePropertyChanged( () => IsCurrentPage );
            }
        }
        
        
        /// <summary>
        /// Sets and gets the SelectedInlineSensor property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public virtual DetectedSensorInfo SelectedInlineSensor
        {
            get
            {
                return selectedInlineSensor;
            }
            set
            {
                // Setting the same value again is a no-op and raises nothing, the same rule every
                // setter here follows.
                if ( selectedInlineSensor == value )
                {
                    return;
                }

                selectedInlineSensor = value;
                RaisePropertyChanged( () => SelectedInlineSensor );
            }
        }

        /// <summary>
        /// Sets and gets the SensorConfiguration property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public virtual InlineSensorConfiguration SensorConfiguration
        {
            get
            {
                return sensorConfiguration;
            }
            set
            {
                if (sensorConfiguration == value)
                {
                    return;
                }

                sensorConfiguration = value;
                RaisePropertyChanged(() => SensorConfiguration);
            }
        }

        /// <summary>
        /// Sets and gets the BackButtonLabel property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string BackButtonLabel
        {
            get
            {
                return backButtonLabel;
            }

            set
            {
                if ( backButtonLabel == value )
                {
                    return;
                }

                backButtonLabel = value;
                RaisePropertyChanged( () => BackButtonLabel );
            }
        }

        /// <summary>
        /// Sets and gets the CancelButtonLabel property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string CancelButtonLabel
        {
            get
            {
                return cancelButtonLabel;
            }

            set
            {
                if ( cancelButtonLabel == value )
                {
                    return;
                }

                cancelButtonLabel = value;
                RaisePropertyChanged( () => CancelButtonLabel );
            }
        }

        /// <summary>
        /// Sets and gets the NextButtonLabel property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string NextButtonLabel
        {
            get
            {
                return nextButtonLabel;
            }

            set
            {
                if ( nextButtonLabel == value )
                {
                    return;
                }

                nextButtonLabel = value;
                RaisePropertyChanged( () => NextButtonLabel );
            }
        }

        /// <summary>
        /// Sets and gets the IsBusy property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                if ( isBusy == value )
                {
                    return;
                }

                isBusy = value;
                RaisePropertyChanged( () => IsBusy );
            }
        }

        /// Indicates if the page is in a valid state or not
        /// <remarks>
        /// Whether a page is valid or not determines if the 'Next' button should be enabled.
        /// </remarks>
        public virtual bool IsValid()
        {
            // The base page is always valid; pages that gate the Next button on their input
            // override this.
            return true;
        }

        /// <summary>
        /// Error string for all the data errors.
        /// </summary>
        /// <remarks>Part of the <see cref="IDataErrorInfo"/> interface.</remarks>
        public virtual string Error
        {
            // Each entry becomes "Key: Value" on its own line, in the dictionary's enumeration
            // order; for example {"Gain": "Out of range"} gives "Gain: Out of range". An empty
            // dictionary gives an empty string.
            get { return string.Join( Environment.NewLine, DataErrors.Select( kv => string.Format( "{0}: {1}", kv.Key, kv.Value ) ) ); }
        }

        /// <summary>
        /// Error string for the named property.
        /// </summary>
        /// <remarks>Part of the <see cref="IDataErrorInfo"/> interface.</remarks>
        public virtual string this[ string columnName ]
        {
            get
            {
                string error = string.Empty;

                if ( DataErrors != null )
                {
                    // TryGetValue writes null to its out argument when the key is missing, so a
                    // property with no error yields null; the empty string is returned only when
                    // DataErrors is null.
                    DataErrors.TryGetValue( columnName, out error );
                }

                return error;
            }
        }

        /// <summary>
        /// Holds the data errors.
        /// </summary>
        protected IDictionary<string, string> DataErrors { get; set; }

        /// <summary>
        /// Add an error for the specified column. 
        /// </summary>
        /// <typeparam name="T">The type of the expression.</typeparam>
        /// <param name="expression">The lambda expression used to express the property.</param>
        /// <param name="error">The error message.</param>
        protected void AddError<T>( Expression<Func<T>> expression, string error )
        {
            // Only a member-access body is accepted, such as () => SensorConfiguration. A body
            // like a method call or arithmetic is not a MemberExpression and throws
            // ArgumentException.
            var expr = expression.Body as MemberExpression;

            if ( null == expr )
            {
                // not a valid lambda expression
                throw new ArgumentException( "expression" );
            }

            // Only the last member's name is used, so () => SensorConfiguration.Gain records the
            // error under "Gain" rather than the full path.
            var columnName = expr.Member.Name;

            AddError( columnName, error );
        }

        /// <summary>
        /// Add an error for the specified column. 
        /// </summary>
        /// <remarks>
        /// Raises the property changed event for the "Error" property.
        /// </remarks>
        /// <param name="columnName">The name of the column to add the error to.</param>
        /// <param name="error">The error message.</param>
        protected void AddError( string columnName, string error )
        {
            string existingError = string.Empty;

            // A second message for the same key is appended on a new line: adding "A" and then "B"
            // stores "A", a newline, then "B". Adding the same message twice stores it twice.
            if ( DataErrors.TryGetValue( columnName, out existingError ) && !string.IsNullOrEmpty( existingError ) )
            {
                error = existingError + Environment.NewLine + error;
            }

            // The indexer assignment either creates the entry or replaces it with the combined
            // text.
            DataErrors[ columnName ] = error;

            // Only Error is announced here; no PropertyChanged is raised for the named property
            // itself.
            RaisePropertyChanged( () => Error );
        }

        /// <summary>
        /// Clear error for the specified column. 
        /// </summary>
        /// <remarks>
        /// Raises the property changed event for the "Error" property.
        /// </remarks>
        /// <param name="columnName">The name of the column to clear the error of.</param>
        protected void ClearError( string columnName )
        {
            // Remove returns false rather than throwing when the key is absent, so clearing a
            // property with no error just re-announces Error.
            DataErrors.Remove( columnName );

            RaisePropertyChanged( () => Error );
        }

        /// <summary>
        /// Clear error for the specified column. 
        /// </summary>
        /// <typeparam name="T">The type of the expression.</typeparam>
        /// <param name="expression">The lambda expression used to express the property.</param>
        protected void ClearError<T>( Expression<Func<T>> expression )
        {
            // This applies the same rule as AddError<T>: the body must be a member access, and
            // only the final member's name becomes the key.
            var expr = expression.Body as MemberExpression;

            if ( null == expr )
            {
                // not a valid lambda expression
                throw new ArgumentException( "expression" );
            }

            var columnName = expr.Member.Name;

            ClearError( columnName );
        }
    }
}
