/*
 * Base for warehouse list pages: a subclass supplies GetItems and may override the selection and
 * confirm hooks. LoadItemsCommand calls WMS.DejPraciVeSklade, then rebuilds Items while IsBusy is
 * held. Selecting through SelectedItem or ItemTapped reaches OnItemSelectedInternal, which shows
 * the detail panel by default. DetailOKTapped runs the confirm hook, then hides the panel.
 */
using Torravio.Skladnik.Views;
using Alvilia.Sklad.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels
{
    public abstract class PraceVeSkladeViewModel<T> : BaseViewModel where T : class
    {
        T _selectedItem;
        ObservableCollection<T> items;
        private bool isDetailVisible;

        public abstract Task<IEnumerable<T>> GetItems();
        public ObservableCollection<T> Items
        {
            get => items;
        }

        public async Task UpdateItemsAsync()
        {
            var items = await GetItems();
            // The collection is replaced rather than edited, so Items is announced by hand because
            // it has no setter. A null from GetItems makes the ObservableCollection constructor
            // throw.
            this.items = new ObservableCollection<T>(items);
            OnPropertyChanged("Items");
        }

        public Command LoadItemsCommand { get; }

       
        public Command AddItemCommand { get; }

        public Command<T> ItemTapped { get; }
        public Command<T> DetailOKTapped { get; }
        public Command<T> DetailCancelTapped { get; }

        public wmsRizenySklad WMS { get; }

        public PraceVeSkladeViewModel()
        {
            // Placeholder that subclass constructors overwrite, since they run after this one.
            Title = "T";
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

            ItemTapped = new Command<T>(OnItemSelected);
            DetailOKTapped = new Command<T>(OnItemConfirmed);
            DetailCancelTapped = new Command<T>(OnItemCanceled);


            // Same instance, so the add command reloads the list.
            AddItemCommand = LoadItemsCommand;
            WMS = DependencyService.Get<wmsRizenySklad>();
        }

        private void OnItemCanceled(T obj)
        {
            IsDetailVisible = false;
        }

        private async void OnItemConfirmed(T obj)
        {
            await OnItemConfirmedInternal(obj);
            IsDetailVisible = false;
        }

        public virtual Task OnItemConfirmedInternal(T data)
        {
            return Task.CompletedTask;
        }

		private async Task ExecuteLoadItemsCommand()
        {

			IsBusy = true;

			try
			{
				await WMS.DejPraciVeSklade();
				await UpdateItemsAsync();
			}
			catch (Exception)
			{
			}
			finally
			{
				IsBusy = false;
			}
		}

        /// <summary>
        /// Null selection returns early in OnItemSelected, and IsBusy stays raised until
        /// ExecuteLoadItemsCommand lowers it.
        /// </summary>
        public void OnAppearing()
        {
            IsBusy = true;
            SelectedItem = null;
        }

        public T SelectedItem
        {
            get => _selectedItem;
            set
            {
                SetProperty(ref _selectedItem, value);
                // Runs even when SetProperty found no change, so picking the same item again
                // repeats the selection action.
                OnItemSelected(value);
            }
        }
        public bool IsDetailVisible
        {
            get => isDetailVisible;
            set
            {
                if (isDetailVisible != value)
                {
                    isDetailVisible = value;
                    OnPropertyChanged("IsDetailVisible");
                }
            }
        }

        async void OnItemSelected(T item)
        {

            if (item == null)
                return;
            // Stored directly because ItemTapped bypasses the setter.
            _selectedItem = item;
            await OnItemSelectedInternal(item);
        }

        protected virtual Task OnItemSelectedInternal(T item)
        {
            OnPropertyChanged("SelectedItem");
            Device.BeginInvokeOnMainThread(() => IsDetailVisible = true);
            return Task.CompletedTask;
        }
    }
}
