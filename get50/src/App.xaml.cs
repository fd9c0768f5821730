using System.Windows;

namespace get50
   {
	  /// <summary>
	  /// Interaction logic for App.xaml
	  /// </summary>
	  public partial class App : Application
	     { }

   }
