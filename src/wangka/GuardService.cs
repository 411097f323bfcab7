using Topshelf;

namespace wangka
{
    /// <summary>
    /// The service "守护双网卡": after a start of the machine it puts both networks' saved route
    /// lists back in place.
    /// </summary>
    public class GuardService : ServiceControl
    {
        public bool Start(HostControl hostControl)
        {
            Task.Run(async () =>
            {
                await NewRouteBackupRestore.RecoverRouter("outer");
                await NewRouteBackupRestore.RecoverRouter("inner");
            });
            return true;
        }

        public bool Stop(HostControl hostControl) => true;
    }
}
