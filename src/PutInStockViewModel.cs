/*
 * Keeps a bindable list of TWGoodsIn vouchers that Refresh replaces with a new server query; the
 * list stays empty until the first Refresh.
 */
using System;
using System.Collections.ObjectModel;
using Common.Event;
using Common.ViewModelBase;
using Model;
using Model.WWarehouseService;

namespace Depot.ViewModels
{
    /// <summary>
    /// The purchase and return vouchers.
    /// </summary>
    public class PutInStockViewModel : BaseViewModel
    {
        private ObservableCollection<TWGoodsIn> _goodsInList;

        public EventHandler<CustomEventArgs> NotfityStoreManagerEvent;

        public PutInStockViewModel()
        {
            DisPlayName = "进货退货";
        }

        public ObservableCollection<TWGoodsIn> GoodsInList
        {
            // Created on first read, so bindings never see null before Refresh.
            get { return _goodsInList ?? (_goodsInList = new ObservableCollection<TWGoodsIn>()); }
            set
            {
                _goodsInList = value;
                RaisePropertyChanged("GoodsInList");
            }
        }

        public void Refresh()
        {
            try
            {
                // An empty TWGoodsIn, with every field null, is sent as the criteria. On failure
                // the message goes to the console and the previous list stays in place.
                GoodsInList = WareHouseConnect.SearchWGoodsIn(new TWGoodsIn());
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}
