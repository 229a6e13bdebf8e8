/*
 * Catel behavior that keeps a PasswordBox and its bindable Password property in step in both
 * directions. It shows the data context's IDataErrorInfo error for PasswordPropertyName on the
 * box. A change in either direction refreshes the error, as do loading and each Validated event of
 * a ZenmeRexCatelViewModelBase context. Handlers are added on load and removed on unload.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Catel.Windows.Interactivity;
using ZenmeRex.Base.Default;

namespace ZenmeRex.UserControls.Helpers
{
    public class PasswordValidationBehavior : BehaviorBase<PasswordBox>
    {
        /// <summary>
        /// PasswordBox.Password is not a dependency property, so this property is the binding
        /// target; the callback pushes new values into the box.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
        DependencyProperty.Register("Password", typeof(string),
        typeof(PasswordValidationBehavior), new FrameworkPropertyMetadata()
        {
            DefaultValue = null,
            PropertyChangedCallback = (sender, e) => ((PasswordValidationBehavior)sender).OnPasswordChanged(e)
        });

        public string Password
        {
            get { return (string)GetValue(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        private void OnPasswordChanged(DependencyPropertyChangedEventArgs e)
        {
            // The equality check ends the loop in which the box's own change sets Password and
            // re-enters here; before attachment the value is only stored.
            if (AssociatedObject == null || AssociatedObject.Password == Password)
                return;

            AssociatedObject.Password = Password;
            UpdateError();
        }

        protected override void OnAssociatedObjectLoaded()
        {
            AssociatedObject.PasswordChanged += OnPasswordChanged;

            UpdateError();
            
            if (!(AssociatedObject.DataContext is ZenmeRexCatelViewModelBase viewModel))
                return;

            // Only a ZenmeRexCatelViewModelBase context raises Validated, so other contexts refresh the
            // error only when the password changes.
            viewModel.Validated += OnViewModelValidated;
        }

        protected override void OnAssociatedObjectUnloaded()
        {
            AssociatedObject.PasswordChanged -= OnPasswordChanged;

            if (!(AssociatedObject.DataContext is ZenmeRexCatelViewModelBase viewModel))
                return;

            viewModel.Validated -= OnViewModelValidated;
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            Password = AssociatedObject.Password;
            UpdateError();
        }

        private void OnViewModelValidated(object sender, System.EventArgs e)
        {
            UpdateError();
        }

        public string PasswordPropertyName { get; set; }

        /// <summary>
        /// A context that is not IDataErrorInfo leaves the error untouched. Otherwise the indexer's
        /// text for PasswordPropertyName is shown, and HasError is true only for non-empty text, so
        /// null counts as no error.
        /// </summary>
        private void UpdateError()
        {
            if (!(AssociatedObject.DataContext is IDataErrorInfo dataContext))
                return;

            var error = dataContext[PasswordPropertyName];
            AssociatedObject.SetError(error);
            AssociatedObject.SetHasError(!string.IsNullOrEmpty(error));
        }
    }
}
