using System.Windows;

namespace Engine
{
    public partial class App : Application
    {
    }
}
