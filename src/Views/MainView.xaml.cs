/*
 * Creates the view model, makes it the window's data context, and calls its WindowLoaded whenever
 * Loaded fires.
 */
using System.Windows;
using Cymetec.Support.Applications.ZendeDex.ViewModels;

namespace Cymetec.Support.Applications.ZendeDex.Views {
  public partial class MainView : Window {
    public MainView() {
      InitializeComponent();
      var viewModel = new MainViewVM();
      this.DataContext = viewModel;
      this.Loaded += (sender, e) => viewModel.WindowLoaded();
    }
  }
}
