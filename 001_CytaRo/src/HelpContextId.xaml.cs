using System.Resources;
using System.Windows;
using System.Windows.Markup;

namespace CytaRo
{
  /// <summary>
  /// Interaction logic for HelpContextId.xaml
  /// </summary>
  public partial class HelpContextId : ResourceDictionary
  {
    /// <summary>
    /// Code-behind for a resource dictionary that has no entries of its own.
    /// </summary>
    public HelpContextId()
    {
    }
  }
}
