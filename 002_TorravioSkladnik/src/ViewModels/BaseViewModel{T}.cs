/*
 * Adds a typed Item that notifies on every set, and a DataStore that is fetched from
 * DependencyService on each access.
 */
using Torravio.Skladnik.Services;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels
{
	public class BaseViewModel<T> : BaseViewModel
	{
		public IDataStore<T> DataStore => DependencyService.Get<IDataStore<T>>();

		T item;
		public T Item
		{
			get => item;
			set
			{
				item = value;
				OnPropertyChanged(nameof(Item));
			}
		}
	}
}
