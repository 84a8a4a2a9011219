/*
 * Base for the app's view models, providing property change notification, a busy flag that gates
 * commands, a task runner that absorbs errors, and a confirm/cancel dialog. Changing IsBusy calls
 * the overridable RaiseCanExecuteChanged, so subclasses can refresh commands that use CanExecute.
 * SafeRun raises IsBusy around an awaited task and lowers it however the task ends. The dialog's
 * OK command awaits the overridable OnDialogConfirmed: a null or blank string closes the dialog,
 * and any other string is shown as an error with a retry question.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels
{
    public class BaseViewModel : System.ComponentModel.INotifyPropertyChanged
    {
		bool _isBusy;
		public bool IsBusy
		{
			get => _isBusy; set
			{
				// The callback runs only when the value really changes, so commands are refreshed
				// once per busy transition.
				SetProperty(ref _isBusy, value, onChanged: RaiseCanExecuteChanged);
			}
		}

		/// <summary>
		/// Command predicate for subclasses, so their commands are disabled while busy work is in
		/// progress.
		/// </summary>
		protected bool CanExecute(object parameter)
		{
			return !IsBusy;
		}

		protected virtual void RaiseCanExecuteChanged()
		{

		}

		string _title = string.Empty;
		public string Title
		{
			get => _title;
			set
			{
				SetProperty(ref _title, value);
			}
		}
		/// <summary>
		/// Returns false and raises nothing when the new value equals the stored one or
		/// validateValue rejects it. Otherwise it stores the value, notifies, and only then runs
		/// onChanged, so the callback sees the new value.
		/// </summary>
		protected virtual bool SetProperty<T>(ref T backingStore, T value,
			[System.Runtime.CompilerServices.CallerMemberName] string propertyName = "",
			Action onChanged = null,
			Func<T, T, bool> validateValue = null)
		{
			if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(backingStore, value))
				return false;

			if (validateValue != null && !validateValue(backingStore, value))
				return false;

			backingStore = value;
			OnPropertyChanged(propertyName);
			onChanged?.Invoke();
			return true;
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

        /// <summary>
        /// Cancellation is ignored and other exceptions go to App Center Crashes, so callers never
        /// see the failure. IsBusy is reset in finally on every path.
        /// </summary>
        protected async Task SafeRun(Func<Task> run)
        {
            try
            {
                IsBusy = true;
                await run();
            }
            catch (TaskCanceledException)
            {

            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
            }
            finally
            {
                IsBusy = false;
            }

        }

        #region dialogs

        bool isDialogVisible = false;
        public bool IsDialogVisible
        {
            get => isDialogVisible;
            set => SetProperty(ref isDialogVisible, value);
        }
        bool isDialogBusy = false;
        public bool IsDialogBusy
        {
            get => isDialogBusy;
            set => SetProperty(ref isDialogBusy, value);
        }

        public void ShowDialog(string message)
        {
            DialogMessage = message;
            DialogMessageWarning = GetDialogWarning();
            IsDialogVisible = true;
        }

        public void HideDialog()
        {
            IsDialogVisible = false;
            DialogMessage = null;
        }
        public Command DialogOKTapped { get; }
        public Command DialogCancelTapped { get; }

        /// <summary>
        /// Runs behind DialogOKTapped. Example: a 130-character error is cut to 100 characters,
        /// followed by two line breaks and the retry question, and the dialog stays open. An
        /// exception shows its message instead.
        /// </summary>
        async Task OnDialogConfirmedInternal()
        {
            IsDialogBusy = true;
            try
            {
                string result = await OnDialogConfirmed();

                if (string.IsNullOrWhiteSpace(result))
                {
                    HideDialog();
                    await Task.Delay(500);
                    IsDialogBusy = false;
                }
                else
                {
                    if (result.Length > 100) result = result.Substring(0, 100);
                    DialogMessage = result + Environment.NewLine + Environment.NewLine +
                                    "Zkusit znova?";
                    await Task.Delay(100);
                    IsDialogBusy = false;
                }
            }
            catch (Exception e)
            {
                IsDialogBusy = false;
                DialogMessage = e.Message;
            }
        }


        string dialogMessage = null;
        public string DialogMessage
        {
            get => dialogMessage;
            set => SetProperty(ref dialogMessage, value);
        }
        string dialogMessageWarning = null;
        public string DialogMessageWarning
        {
            get => dialogMessageWarning;
            set => SetProperty(ref dialogMessageWarning, value);
        }

        protected virtual string GetDialogWarning()
        {
            return null;
        }

        public BaseViewModel()
        {
            DialogOKTapped = new Command(async () => await OnDialogConfirmedInternal());
            // Cancel only hides the dialog and, unlike HideDialog, leaves DialogMessage set.
            DialogCancelTapped = new Command(() => IsDialogVisible = false);
        }
        public virtual Task<string> OnDialogConfirmed()
        {
            return Task.FromResult<string>(null);
        }
        #endregion
    }
}
