/*
 * Starts the program: it builds the container, routes every CustomShowMessage event into the main
 * shell's tooltip, then shows the shell window with that same container.
 */
using System.Windows;
using Common;
using Depot.ViewModels;
using Depot.Views;
using Unity;

namespace Depot
{
    /// <summary>
    /// The start: the container, the message line, and the shell.
    /// </summary>
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            IUnityContainer container = Bootstrapper.CreateContainer();
            // Resolved by name, so the handler updates the one shell view model the container
            // shares.
            var mainShell = container.Resolve<MainShellViewModel>("MainShellViewModel");
            CustomShowMessage.ShowMessageEvent += (sender, args) =>
            {
                // Content is set before OpenCommand runs, so the opened tip shows this message.
                mainShell.TooltipContent = args.Message;
                mainShell.OpenCommand.Execute(null);
            };
            new MainShell(container).Show();
        }
    }
}
