/*
 * Static wrapper that drives one Windows service through a single shared ServiceController. The
 * InitializeController overloads swap in a new controller, and every later call acts on that one.
 * The name properties pass straight through to it. The start, stop, pause and continue calls block
 * until the service reaches its target state. Status turns the controller's state into this
 * class's own enum. A service name must be given, through an overload or the ServiceName setter,
 * before the control calls have a service to act on.
 */
using System.ServiceProcess;
using System.Windows.Forms;


namespace solvoDor.iQNetScan.GUI
{
	public class ServiceManager
	{
        /// <summary>
        /// The numbers here differ from ServiceControllerStatus (Running is 0 here but 4 there), so
        /// a cast would give the wrong state; Status maps each state by name instead.
        /// </summary>
        public enum ServiceStatus
        {
            Running = 0,
            Stopped = 1,
            ContinuePending = 2,
            Paused = 3,
            PausePending = 4,
            StartPending = 5,
            StopPending= 6,
            UNKNOWN = 7
        }
		/// <summary>
		/// A private constructor stops instances from being made, since every member is static.
		/// </summary>
		private ServiceManager(){}

		/// <summary>
		/// The field starts as a controller with no service named; the initializer overloads and
		/// name setters decide which service it targets.
		/// </summary>
		static private ServiceController sController = new ServiceController();

        public static void InitializeController()//Establish new connection
        {
            sController = new ServiceController();
        }

        public static void InitializeController(string serviceName)//Establish new connection
        {
            sController = new ServiceController(serviceName);
        }

        public static void InitializeController(string serviceName, string machineName)//Establish new connection
        {
            sController = new ServiceController(serviceName, machineName);
        }

		static public string MachineName
		{
			get{return sController.MachineName;}
			set{sController.MachineName = value;}
		}

		static public string ServiceName
		{
			get{return sController.ServiceName;}
			set{sController.ServiceName = value;}
		}
        static public string DisplayName
        {
            get { return sController.DisplayName; }
            set { sController.DisplayName = value; }
        }
        /// <summary>
        /// WaitForStatus is given no timeout, so the calling thread waits for as long as the
        /// service takes to reach Running.
        /// </summary>
        static public void StartService()
        {
            sController.Start();
            sController.WaitForStatus(ServiceControllerStatus.Running);
        }

        /// <summary>
        /// The args are passed to the service's start handler before the wait for Running.
        /// </summary>
        static public void StartService(string[] args)
        {
            sController.Start(args);
            sController.WaitForStatus(ServiceControllerStatus.Running);
        }
        static public void StopService()
        {
            sController.Stop();
            sController.WaitForStatus(ServiceControllerStatus.Stopped);
        }
        static public void PauseService()
        {
            sController.Pause();
            sController.WaitForStatus(ServiceControllerStatus.Paused);
        }
        static public void ContinuePausedService()
        {
            sController.Continue();
            sController.WaitForStatus(ServiceControllerStatus.Running);
        }
        static public void Disconnect()//Cleanup connection
        {
            sController.Close();
        }

        /// <summary>
        /// Each read of Status overwrites this field, so it only holds the most recent mapping.
        /// </summary>
        static ServiceStatus CurrentStatus;
        static public ServiceStatus Status
        {
            get
            {
                switch (sController.Status)
                {
                    case ServiceControllerStatus.Running:
                        CurrentStatus = ServiceStatus.Running;
                        break;
                    case ServiceControllerStatus.Stopped:
                        CurrentStatus = ServiceStatus.Stopped;
                        break;
                    case ServiceControllerStatus.ContinuePending:
                        CurrentStatus = ServiceStatus.ContinuePending;
                        break;
                    case ServiceControllerStatus.Paused:
                        CurrentStatus = ServiceStatus.Paused;
                        break;
                    case ServiceControllerStatus.PausePending:
                        CurrentStatus = ServiceStatus.PausePending;
                        break;
                    case ServiceControllerStatus.StartPending:
                        CurrentStatus = ServiceStatus.StartPending;
                        break;
                    case ServiceControllerStatus.StopPending:
                        CurrentStatus = ServiceStatus.StopPending;
                        break;
                    // Any state not listed above comes back as UNKNOWN.
                    default:
                        CurrentStatus = ServiceStatus.UNKNOWN;
                        break;
                }
                return CurrentStatus;
            }
            set { }
        }
        /// <summary>
        /// The service receives this number through its custom-command handler; Windows accepts
        /// only 128 to 255 here.
        /// </summary>
        static public void ExecuteCustomCommand(int command)
        {
            sController.ExecuteCommand(command);
        }
	}
}
