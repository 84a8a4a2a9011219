/*
 * Counts the handled units of one product movement, bounded by its requested quantity, and saves
 * that count. The movement is read from AppData.Instance.PohybProduktu, which must be set before
 * this view model is built. The add, subtract and text-check commands run through SafeRun and are
 * disabled while busy. BarcodeRead accepts scans of the same product, and SaveCommand writes the
 * count through the movement's WMS.
 */
using System;
using System.Threading.Tasks;
using Torravio.Skladnik.Services;
using Torravio.Skladnik.Views;
using Alvilia.Sklad.Core;
using Xamarin.Forms;

namespace Torravio.Skladnik.ViewModels
{
    class DetailProduktuViewModel: BaseViewModel
    {
        public DetailProduktuViewModel()
        {
            PohybProduktu = AppData.Instance.PohybProduktu;
            // Example: 12 requested with unit code X gives "/ 12X".
            Suffix = $"/ {PohybProduktu.MnozstviPozadovano}{PohybProduktu.Produkt.Jednotka.Kod}";
            // The int cast drops any fraction of the handled total.
            Count = (int)PohybProduktu.MnozstviHotovoCelkem;
        }

        /// <summary>
        /// All four commands use CanExecute (!IsBusy), so they are refreshed whenever IsBusy
        /// changes.
        /// </summary>
        protected override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            SubCommand.ChangeCanExecute();
            AddCommand.ChangeCanExecute();
            TextChangedCommand.ChangeCanExecute();
            SaveCommand.ChangeCanExecute();
        }

        wmsPredPohybProduktu _pohybProduktu;
        public wmsPredPohybProduktu PohybProduktu
        {
            get => _pohybProduktu;
            set => SetProperty(ref _pohybProduktu, value);
        }

        private int _count;
		public int Count
		{
			get => _count;
			set
			{
				SetProperty(ref _count, value);
			}
		}

		string _suffix;
		public string Suffix
		{
			get => _suffix;
			set => SetProperty(ref _suffix, value);
		}

		#region sub
		Command _subCommand;

		/// <summary>
		/// The getter builds the command on first access, so RaiseCanExecuteChanged never finds it
		/// null.
		/// </summary>
		public Command SubCommand => _subCommand ?? (_subCommand =
			new Command(async param => await SubCommandExecute(), CanExecute));

		async Task SubCommandExecute()
		{
			await SafeRun(async () =>
			   {
				   if (Count > 0)
				   {
					   Count--;
				   }

				   await Task.CompletedTask;
			   });
		}
		#endregion

		#region add
		Command _addCommand;

		public Command AddCommand => _addCommand ?? (_addCommand =
			new Command(async param => await AddCommandExecute(), CanExecute));

		async Task AddCommandExecute()
		{
			await SafeRun(async () =>
			   {
				   // Stops at the requested quantity: with 5 requested and Count at 5, nothing
				   // changes.
				   if (PohybProduktu.MnozstviPozadovano > Count)
				   {
					   Count++;
				   }

				   await Task.CompletedTask;
			   });
		}
		#endregion


		#region save
		Command _saveCommand;

		public Command SaveCommand => _saveCommand ?? (_saveCommand =
			new Command(async param => await SaveCommandExecute(), CanExecute));

		async Task SaveCommandExecute()
		{
			await SafeRun(async () =>
			  {
				  // A refused write keeps the page open. If ZapisScan throws, SafeRun swallows the
				  // error and the page stays open too.
				  if (await PohybProduktu.WMS.ZapisScan(PohybProduktu, Count))
					  await AppShell.Current.Navigation.PopAsync(false);
			  });
		}
		#endregion


		#region check
		Command<object> _textChangedCommand;
		public Command<object> TextChangedCommand => _textChangedCommand ?? (_textChangedCommand =
			new Command<object>(async param => await TextChangedCommandExecute(param), CanExecute));

		/// <summary>
		/// Clamps a typed Count into 0..requested: with 10 requested, 14 becomes 10 and -3 becomes
		/// 0.
		/// </summary>
		async Task TextChangedCommandExecute(object param)
		{
			await SafeRun(async () =>
              {
                  if (PohybProduktu.MnozstviPozadovano < Count)
                  {
                      Count = (int)PohybProduktu.MnozstviPozadovano;
                  }

                  if (Count < 0)
                  {
                      Count = 0;
                  }

                  await Task.CompletedTask;
              });
		}
		#endregion

		/// <summary>
		/// Runs outside SafeRun, so it neither sets IsBusy nor is blocked by it. A scan counts only
		/// if produktOid is positive and matches this product. Once the requested quantity is
		/// reached, a double beep means no increment; mismatches and errors give a warning beep.
		/// </summary>
		public async Task BarcodeRead(string barCode)
		{
			var reader = DependencyService.Get<IBarcodeReaderService>();
			var beeping = DependencyService.Get<IBeeping>();
			var wms = DependencyService.Get<wmsRizenySklad>();

			try
			{
				var response = await wms.ScanAsync(barCode);
				if (response?.produktOid > 0 && PohybProduktu.ProduktOid == response.produktOid)
				{
					if (PohybProduktu.MnozstviPozadovano <= Count)
					{
						beeping.Beep(2);
					}
					else
					{
						Count++;
						beeping.Beep();
					}

				}
				else
				{
					beeping.Beep(warning: true);
				}
			}
			catch (Exception)
			{
				beeping.Beep(warning: true);
			}
		}
	}
}
