// Stand-in for the support FTP server that the rescue upload (003 RescueMyMB, the add-workspace screen with
// MYMBSUPPORTDB) sends the device's databases to. Built on FubarDev.FtpServer: 127.0.0.1 on its own port, one
// user with its password, and what arrives is kept under its root folder. Started by MyMBServer.
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;

namespace MyMBFtpServer
{
    public static class FtpSupporto
    {
        /// <summary>Starts the server on 127.0.0.1:port, accepting user/password, with its files under root.</summary>
        public static IFtpServerHost Start(int port, string root, string user, string password)
        {
            var services = new ServiceCollection();
            services.Configure<DotNetFileSystemOptions>(o => o.RootPath = root);
            services.Configure<FtpServerOptions>(o => { o.ServerAddress = "127.0.0.1"; o.Port = port; });
            services.AddSingleton<IMembershipProvider>(new Utente(user, password));
            services.AddFtpServer(b => b.UseDotNetFileSystem());
            var host = services.BuildServiceProvider().GetRequiredService<IFtpServerHost>();
            host.StartAsync(CancellationToken.None).Wait();
            return host;
        }

        /// <summary>The one account of the support server.</summary>
        class Utente : IMembershipProvider
        {
            readonly string user, password;
            public Utente(string user, string password) { this.user = user; this.password = password; }

            public Task<MemberValidationResult> ValidateUserAsync(string username, string password)
            {
                if (username != user || password != this.password)
                    return Task.FromResult(new MemberValidationResult(MemberValidationStatus.InvalidLogin));
                var utente = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimsIdentity.DefaultNameClaimType, username) }, "custom"));
                return Task.FromResult(new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, utente));
            }
        }
    }
}
