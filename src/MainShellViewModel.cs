/*
 * Holds shell state for binding: an opacity, a tooltip text with a fixed initial value and a
 * visibility flag, which the open command toggles.
 */
using Common.ViewModelBase;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;

namespace Depot.ViewModels
{
    public class MainShellViewModel: BaseViewModel
    {
        private double _opacity;
         

        public ICommand OpenCommand { get; set; }
        private string _tooltipContent = "加载完成......";

        public MainShellViewModel()
        {
            OpenCommand = new DelegateCommand<object>(ExcuteOpenCommand);
        }

        private void ExcuteOpenCommand(object obj)
        {
            // Sets IsVis to true and straight back to false, raising two change notifications, so
            // a binding sees a brief true pulse and ends at false.
            IsVis = true;
            IsVis = false;
        }
        public double Opacity
        {
            get { return _opacity; }
            set { _opacity = value;
            RaisePropertyChanged("Opacity");
            }
        }


        public string TooltipContent
        {
            get
            {
                return _tooltipContent;
            }
            set
            {
                _tooltipContent = value;
                RaisePropertyChanged("TooltipContent");
            }
        }

        private bool _isVis;
        public bool IsVis
        {
            get { return _isVis; }
            set { _isVis = value;
            RaisePropertyChanged("IsVis");
            }
        }
    }
}
