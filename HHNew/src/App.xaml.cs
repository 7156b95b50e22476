using System.Windows;

namespace HHNew
{
    public partial class App : Application
    {
    }
}
