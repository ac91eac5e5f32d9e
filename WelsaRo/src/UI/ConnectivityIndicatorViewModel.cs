using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using Fusion;
using WelsaRo.Interfaces;

namespace WelsaRo.UI
{
    /// <summary>
    /// Connectivity indicator view model.
    /// </summary>
    internal sealed class ConnectivityIndicatorViewModel : ViewModel
    {
        private readonly Timer timer;
        private string displayName;
        private bool showLogOutForm;
        private bool online;
        private bool connecting;

        /// <summary>
        /// Display name.
        /// </summary>
        private const string DisplayNameKey = "DisplayName";

        /// <summary>
        /// ID token key.
        /// </summary>
        private const string IdTokenKey = "IdToken";

        private const string LicenseName = "TSConnectConnector";

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectivityIndicatorViewModel"/> class.
        /// </summary>
        /// <param name="featureLogic">The feature logic.</param>
        public ConnectivityIndicatorViewModel(IFeatureLogic featureLogic)
        {
            this.FeatureLogic = featureLogic;
            // The timer has no start time until Initialize. Each callback reschedules itself once,
            // so checks never overlap.
            this.timer = new Timer(this.UpdateOnlineStatus);
            // Any property change in the shared data copies its busy flag, so the indicator spins
            // while other dialogs work.
            this.FeatureLogic.Data.PropertyChanged += (s, e) => { this.Connecting = this.FeatureLogic.Data.IsBusy; };
        }

        private delegate void WelsaRoApp_Shutdown();

        /// <summary>
        /// Gets the ribbon logic.
        /// </summary>
        public IFeatureLogic FeatureLogic { get; private set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.displayName;
            }

            set
            {
                this.SetValue(ref this.displayName, value, ConnectivityIndicatorViewModel.DisplayNameKey);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show log out form or not.
        /// </summary>
        public bool ShowLogOutForm
        {
            get
            {
                return this.showLogOutForm;
            }

            set
            {
                this.SetValue(ref this.showLogOutForm, value, "ShowLogOutForm");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is online.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is online; otherwise, <c>false</c>.
        /// </value>
        public bool Online
        {
            get
            {
                return this.online;
            }

            set
            {
                this.SetValue(ref this.online, value, "Online");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is connecting to online or progressing.
        /// </summary>
        public bool Connecting
        {
            get
            {
                return this.connecting;
            }

            set
            {
                this.SetValue(ref this.connecting, value, "Connecting");
            }
        }

        /// <summary>
        /// Gets or sets the authentication token.
        /// </summary>
        public AuthenticationToken AuthenticationToken { get; set; }

        /// <summary>
        /// Gets or sets the authorization token.
        /// </summary>
        public AuthorizationToken AuthorizationToken { get; set; }

        /// <summary>
        /// Command handler for Close.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public void Close(object parameter)
        {
            this.ShowLogOutForm = false;
        }

        /// <summary>
        /// Log in command handler.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public async void LogIn(object parameter)
        {
            // The flag blocks a second sign-in from starting while one is running.
            if (!this.Connecting)
            {
                this.Connecting = true;

                try
                {
                    AuthenticationResponse authenticationResponse = await this.Host.User.Authentication
                                                                          .RequestToken();
                    this.AuthenticationToken = authenticationResponse.Token;
                    this.Host.User.Authentication.Token = authenticationResponse.Token;
                    IDictionary<string, string> userAttributes = await this.Host.User.Profile.GetProfile(
                                                                     this.Host.User.Authentication.Token,
                                                                     this.Host.User.Authentication.Token.Principal);

                    // The indexer throws if the profile has no such key, and that lands in the
                    // generic error path.
                    if (!string.IsNullOrEmpty(userAttributes[ConnectivityIndicatorViewModel.DisplayNameKey]))
                    {
                        this.Online = true;
                        this.DisplayName = userAttributes[ConnectivityIndicatorViewModel.DisplayNameKey];
                    }

                    // The service sign-in with the ID token runs only after the profile gave a
                    // display name. Its result decides the final online state.
                    if (this.Online && !string.IsNullOrEmpty(userAttributes[ConnectivityIndicatorViewModel.IdTokenKey]))
                    {
                        bool loggedIn = await this.FeatureLogic.Login(userAttributes[ConnectivityIndicatorViewModel.IdTokenKey]);
                        this.Online = loggedIn;
                    }

                    // Result blocks the UI thread until the licence server answers. The licence is
                    // requested for the authentication token from this sign-in.
                    AuthorizationResponse authorizationResponse =
                        this.Host.User.Authorization.RequestToken(this.AuthenticationToken, TimeSpan.Zero, LicenseName).Result;

                    if (authorizationResponse.Result != AuthorizationResult.Success)
                    {
                        // A failed licence check shows a message and shuts the application down,
                        // but the token is still stored on the next line.
                        this.WelsaRoAppConnectivity_HandleFailedLicenseCheck();
                    }

                    this.AuthorizationToken = authorizationResponse.Token;
                }
                catch (Exception exception)
                {
                    this.Host.Diagnostics.Error(exception.ToString());

                    // The dialog text is chosen by whether the exception message contains this
                    // word, so other wording from the client shows the generic message.
                    string errorMessage = exception.Message.Contains("credentials")
                                              ? "JalvoVel.InvalidCredentials"
                                              : "JalvoVel.GenericErrorMessage";

                    this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText(errorMessage));
                }

                // Reset after both success and failure, since the catch does not rethrow.
                this.Connecting = false;
            }
        }

        /// <summary>
        /// Published so other components can sign the user out through the host.
        /// </summary>
        [PublishedMethod]
        public void WelsaRoAppConnectivity_LogOut()
        {
            this.LogOut(null);
        }

        [PublishedMethod]
        public async void WelsaRoAppConnectivity_HandleFailedLicenseCheck()
        {
            // The licence token is released before the message and the shutdown.
            this.UnAuthorize();
            this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.ErrorAuthorizationFailedNoLicense"));
            await this.Host.Invoke<WelsaRoApp_Shutdown>(
                p =>
                    {
                        p();
                    });
        }

        /// <summary>
        /// Log out command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        [CommandHandler]
        public async void LogOut(object parameter)
        {
            this.ShowLogOutForm = false;
            // If releasing a token throws, Connecting stays true, because only the try block
            // resets it.
            this.Connecting = true;

            try
            {
                this.UnAuthorize();

                this.UnAuthenticate();

                await this.FeatureLogic.Logout();

                this.Online = false;
                this.DisplayName = null;
                this.Connecting = false;
            }
            catch (Exception exception)
            {
                this.Host.Diagnostics.Error(exception.ToString());
                this.Host.UI.ShowMessageDialog(this.Host.UI.GetLocalizedText("JalvoVel.GenericErrorMessage"));
            }
        }

        /// <summary>
        /// VM initialization.
        /// </summary>
        protected override void Initialize()
        {
            // A due time of zero starts the first reachability check at once. The callback picks
            // the next interval itself.
            this.timer.Change(0, Timeout.Infinite);
            // Sign-in starts as soon as the view model initialises. The parameter is not read.
            this.LogIn(true);
        }

        /// <summary>
        /// Un authenticates this instance.
        /// </summary>
        private void UnAuthenticate()
        {
            if (this.AuthenticationToken != null)
            {
                // The licence token is released before this one in LogOut.
                this.AuthenticationToken.Dispose();
                this.AuthenticationToken = null;
            }
        }

        private void UnAuthorize()
        {
            if (this.AuthorizationToken != null)
            {
                this.AuthorizationToken.Dispose();
                this.AuthorizationToken = null;
            }
        }

        /// <summary>
        /// Updates the online status. Timer callback.
        /// </summary>
        /// <param name="state">The state.</param>
        private void UpdateOnlineStatus(object state)
        {
            bool reached = false;

            try
            {
                using (Ping ping = new Ping())
                {
                    // Reachability is checked by pinging a public host with a one second timeout.
                    // Any exception counts as offline.
                    PingReply reply = ping.Send("google.com", 1000);

                    if (reply != null && reply.Status == IPStatus.Success)
                    {
                        reached = true;
                    }
                }
            }
            catch
            {
            }

            // The timer runs on a pool thread, so Online is set through the application dispatcher
            // for its bindings. It is online only while a user is signed in.
            App.Current.Dispatcher.InvokeAsync(() => this.Online = reached && this.FeatureLogic.Data.UserLoggedIn);
            // Checks again after 60 seconds while reachable and every 5 seconds while not, so
            // recovery is noticed sooner.
            this.timer.Change(reached ? 60000 : 5000, Timeout.Infinite);
        }
    }
}
