/*
 * Runs the engine window inside a separate application domain that has shadow-copied assemblies
 * and its own configuration file, then unloads that domain when the window closes. The constructor
 * creates the child domain and stores this instance in it under "Engine". Run executes a callback
 * in that domain which reads the instance back, configures remoting and runs EngineForm's message
 * loop. Because the class derives from MarshalByRefObject, the child domain holds a proxy, so
 * SetError, UnLoad and the NeedLogin write reach the creating domain's object.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.Client.WinMain
{
    [Serializable]
    public class EngineAppDomain:MarshalByRefObject
    {
        private AppDomain _appDomain;
        private readonly string _config;

        /// <summary>
        /// Raised by UnLoad before the child domain is scheduled for unloading.
        /// </summary>
        public EventHandler OnUnLoad;
        /// <summary>
        /// Set to true by Run when the child domain's "Relogin" slot is non-null after the form
        /// closes; nothing in this class resets it.
        /// </summary>
        public bool NeedLogin;
        public EngineAppDomain(string config)
        {
            _config = config;
            // ShadowCopyFiles makes the domain load copies of assemblies, so the files on disk
            // stay unlocked; ApplicationBase matches the current domain so the same assemblies
            // resolve.
            _appDomain = AppDomain.CreateDomain("EngineAppDomain",
                                               AppDomain.CurrentDomain.Evidence,
                                               new AppDomainSetup()
                                               {
                                                   ShadowCopyFiles = "true",
                                                   LoaderOptimization = LoaderOptimization.MultiDomainHost,
                                                   ConfigurationFile = config,
                                                   ApplicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase
                                               });   

            // The callback in Run captures no variables and finds this instance through this entry
            // instead; UnLoad clears the entry again.
            _appDomain.SetData("Engine", this);
        }

        public void Run()
        {
            // Runs inside the child domain, so the AppDomain.CurrentDomain data set here is the
            // child's "Error" and "Relogin" state; "Error" is handed to this domain at the end.
            _appDomain.DoCallBack(() =>
                {
                    var engine = (EngineAppDomain)AppDomain.CurrentDomain.GetData("Engine");
                    // The channel that the login wrote into the config (http, binary formatter)
                    // carries the engine's requests to the server.
                    System.Runtime.Remoting.RemotingConfiguration.Configure(engine.Config, false);
                    Application.EnableVisualStyles();
                    // Clears any value left from an earlier run, so only this run's exception is
                    // reported.
                    AppDomain.CurrentDomain.SetData("Error", null);
                    try
                    {
                        var customException = new CustomExceptionHandler(AppDomain.CurrentDomain, false);
                        
                        var emgr = new EngineForm(engine.Config);
                        customException.Engine = emgr.Engine;

                        emgr.ReConnectionServer = customException.ReConnectionServer;
                        Application.Run(emgr);
                        
                        // Checked only after Application.Run returns, that is, once the engine
                        // form has closed.
                        if(AppDomain.CurrentDomain.GetData("Relogin")!=null)
                        {
                            engine.NeedLogin = true;
                            AppDomain.CurrentDomain.SetData("Relogin", null);
                        }
                    }
                    catch (Exception exception)
                    {
                        LoginInfoMgr.SaveErrMsg(exception.Message);
                        AppDomain.CurrentDomain.SetData("Error", exception);
                    }
                    finally
                    {
                        // Swallows failures of the cross-domain calls so that the callback still
                        // returns normally.
                        try
                        {
                            engine.SetError(AppDomain.CurrentDomain.GetData("Error"));
                            engine.UnLoad();
                        }
                        catch (Exception)
                        {
                            
                        }
                    }

                });
        }

        public string Config
        {
            get { return _config; }
        }

        /// <summary>
        /// Sets the "Error" slot of the domain that owns this instance, where Program reads the
        /// engine's outcome.
        /// </summary>
        public void SetError(object error)
        {
            AppDomain.CurrentDomain.SetData("Error", error);
        }

        public void UnLoad()
        {
            if (OnUnLoad != null)
            {
                OnUnLoad(this, new EventArgs());
            }
            if (_appDomain != null)
            {
                _appDomain.SetData("Engine", null);
                // The unload waits 50 ms on a new thread so that this call and the DoCallBack
                // callback can unwind first; the sleep gives them time but does not wait for them.
                new Thread(() =>
                    {
                        Thread.Sleep(50);
                        AppDomain.Unload(_appDomain);
                        GC.Collect();
                    }).Start();
            }
        }
    }
}
