using System;
using System.Net;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;


namespace solvoDor
{
	/// <summary>
	/// Sends ICMP echo requests to hosts and collects the replies.
	/// </summary>
	public class ICMP
	{

		#region Unmanaged interface elements

		// The number of milliseconds before timeout that will be reported when pinging if none is specified 
		public readonly static int DefaultTimeout = 1000;

		// The maximum number of milliseconds before timeout.
		public readonly static int MaxTimeout = 20000;


        /// <summary>
        /// Get windows icmp file handle
        /// </summary>
        /// <returns></returns>
		[DllImport("icmp.dll")]
		public static extern IntPtr IcmpCreateFile(); 


		// Physically sends the packet 
		[DllImport("iphlpapi.dll")]
		public static extern uint IcmpSendEcho2( 
			IntPtr icmpHandle,				//Handle we got from IcmpCreateFile()
			IntPtr eventHandle,				//Optional
			IntPtr apcRoutine,				//Optional
			IntPtr apcContext,				//Optional
			uint ipAddr,					//Destination	
			string requestData,				//Request	
			ushort requestSize,				//Request size
			byte[] replyBuffer,				//Data and return value
			ref uint replySize,				//Return size
			ref uint timeout);				//in milliseconds
			
		// Physically sends the packet 
		[DllImport("icmp.dll",SetLastError=true)]
		public static extern uint IcmpSendEcho(
			IntPtr icmpHandle,				//Handle we got from IcmpCreateFile()	
			uint ipAddr,					//Destination	
			IntPtr requestData,				//Request	
			ushort requestSize,				//Request size
			IntPtr optionInfo,				//Can be nullIntPtr
			IntPtr replyBuffer,				//Data and return value
			uint replySize,					//Return size
			int timeout);					//In milliseconds


        /// <summary>
        /// Close the windows icmp handle
        /// </summary>
        /// <param name="icmpHandle"></param>
        /// <returns></returns>
        [DllImport("icmp.dll",SetLastError=true)]
		public static extern bool IcmpCloseHandle(IntPtr icmpHandle); 

		
		#endregion

		#region private members
		
		private string hostName;
		private string fqdn;
		private IPAddress[] addressList;
		private readonly string defaultSendData = "Hello World";
		private byte[] sendData;
		private uint minRTT;
		private uint maxRTT;
		private uint avgRTT;
		private uint packSent;
		private uint packRcvd;
		private bool breakOnReply;
		private int count;
		private int timeout;
		private int delay;
		private ICMPReplyDelegate icmpDelegate;
		private DateTime lastGoodPing;
		private DateTime lastFailedPing;
		private ICMP_ECHO_REPLY[] icmpReplyList;

		private IntPtr hICMP = IntPtr.Zero;

		#endregion

		#region Constructors/Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ICMP"/> class.
		/// </summary>
		public ICMP()
		{
			hICMP = IcmpCreateFile();

			hostName = "LocalHost";
			fqdn = "LocalHost";
			addressList = new IPAddress[1] {IPAddress.Loopback};
			icmpReplyList = new ICMP_ECHO_REPLY[0];
			SetSendData(defaultSendData);
			minRTT = 0;
			maxRTT = 0;
			avgRTT = 0;
			packSent = 0;
			packRcvd = 0;
			breakOnReply = false;
			icmpDelegate = null;
			count = 1;
			timeout = DefaultTimeout;
			delay = 0;
			lastGoodPing = DateTime.MinValue;
			lastFailedPing = DateTime.MinValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ICMP"/> class.
		/// </summary>
		/// <param name="hostName">Name of the host.</param>
		public ICMP(string hostName):this(hostName, 1, 1000, true, 32)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ICMP"/> class.
		/// </summary>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="breakOnReply">if set to <c>true</c> [break on reply].</param>
		/// <param name="size">The size.</param>
		public ICMP(string hostName, int count, int timeout, bool breakOnReply, int size):this()
		{
			if ( hostName == null )
				throw new ArgumentNullException("hostName", "hostName is null.");
			this.hostName = hostName;
			this.count = count;
			this.timeout = timeout;
			this.breakOnReply = breakOnReply;
			SetSendData(size);
            // Setting the property resolves the name and fills the address list and FQDN; the
            // field assignment above alone would leave them at loopback.
            HostName = hostName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ICMP"/> class.
		/// </summary>
		/// <param name="ipAddress">The ip address.</param>
		public ICMP(IPAddress ipAddress):this(ipAddress, 1, DefaultTimeout, false, 32)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ICMP"/> class.
		/// </summary>
		/// <param name="ipAddress">The ip address.</param>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="breakOnReply">if set to <c>true</c> [break on reply].</param>
		/// <param name="size">The size.</param>
		public ICMP(IPAddress ipAddress, int count, int timeout, bool breakOnReply, int size):this()
		{
			if ( ipAddress == null )
				throw new ArgumentNullException("ipAddress", "ipAddress is null.");
			hostName = ipAddress.ToString();
			addressList = new IPAddress[1] {ipAddress};
			fqdn = hostName;
			this.count = count;
			this.timeout = timeout;
			this.breakOnReply = breakOnReply;
			SetSendData(size);
		}

		/// <summary>
		/// Finalizes the object instance.
		/// </summary>
		~ICMP()
		{
			try
			{
				// The ICMP handle is closed only when creation returned a valid handle, and any
				// error during finalization is ignored.
				if ( hICMP != IntPtr.Zero )
					IcmpCloseHandle(hICMP);
			}
			catch
			{
			}
		}

		#endregion

		#region Properties
		/// <summary>
		/// Get or Set the Host Name.  If the host name is overwritten, the 
		///	Address list, and FQDN are also updated.
		/// </summary>
		public string HostName
		{
			get { return hostName; }
			set	
			{ 
				if ( value == null )
					throw new ArgumentNullException("HostName", "HostName is null.");
				IPAddress ipAddress = null;
				if( IsIPAddress(value, out ipAddress) )
				{
					fqdn = value;
					addressList = new IPAddress[1] {ipAddress};				
                }
                else
                {
                    // Any text that is not a dotted IPv4 address is resolved through DNS, which
                    // blocks the calling thread.
                    IPHostEntry hostEntry=Dns.GetHostByName(value);
					if ( hostEntry == null )
						throw new ArgumentException("Could not resolve host name to IP Address.");
					fqdn = hostEntry.HostName;
					addressList = hostEntry.AddressList;

                }
                


				hostName = value;
			}
		}

		/// <summary>
		/// Get the Fully Qualified Domain Name.
		/// </summary>
		public string FQDN
		{
			get { return fqdn; }
		}

		/// <summary>
		/// Get or Set a list of IP Address associated with the Host Name.
		///	The first ip address is used when sending the ping.  
		/// </summary>
		public IPAddress[] AddressList
		{
			get { return addressList; }
			set 
			{ 
				if ( value == null )
					throw new ArgumentNullException("AddressList", "AddressList can not be null.");
				if ( value.Length < 1 )
					throw new ArgumentException("AddressList is empty.");
				foreach( IPAddress address in value )
				{
					if ( address == null )
						throw new ArgumentException("AddressList contains a null element.");
				}
				addressList = value;
			}
		}
		
		/// <summary>
		/// Get or Set the data that is sent during a ping.
		/// </summary>
		public byte[] SendDataBytes
		{
			get { return sendData; }
			set
			{ 
				if ( value == null )
					throw new ArgumentNullException("SendData", "SendData is null or zero length.");
				sendData = value;
			}
		}

		/// <summary>
		/// Get or Set the data that is sent during a ping.
		/// </summary>
		public string SendDataString
		{
			get { return Encoding.ASCII.GetString(sendData); }
			set { SetSendData(value); }
		}

		/// <summary>
		/// Get or Set the size of the packet to use during ping.  
		///	Overwrites the Send Data content.
		/// </summary>
		public int SendSize
		{
			get { return sendData.Length; }
			set 
			{ 
				if ( value < 0 )
					throw new ArgumentOutOfRangeException("SendSize must be >= 0.");
				SetSendData(value); 
			}
		}

		/// <summary>
		/// Get or Set the amount of time to wait for the Reply.
		/// </summary>
		public int Timeout
		{
			get { return timeout; }
			set 
			{ 
				if ( value < 0 )
					throw new ArgumentOutOfRangeException("Timeout must be >= 0.");
				timeout = value;
			}
		}

		/// <summary>
		/// Get or Set the amount of time to delay between the pings.
		/// </summary>
		public int Delay
		{
			get { return delay; }
			set 
			{ 
				if ( value < 0 )
					throw new ArgumentOutOfRangeException("Timeout must be >= 0.");
				delay = value;
			}
		}

		/// <summary>
		/// Get or Set the ICMPReplyDelegate that will be called each time an echo response is received.  
		///	This is true even after the Ping() method has completed.  This allows the consumer to perform
		///	long term RTT analysis.
		/// </summary>
		public ICMPReplyDelegate ReplyDelegate
		{
			get { return icmpDelegate; }
			set { icmpDelegate = value; }
		}

		/// <summary>
		/// Get or Set the number of pings to attempt.  This does not reset the ICMPReplies 
		///	and min, max, minRTT, maxRTT, packSent, packRcvd, etc counters.  It also does not
		///	reset the TimeStamp.
		/// </summary>
		public int Count
		{
			get { return count; }
			set
			{ 
				if ( value < 1 )
					throw new ArgumentOutOfRangeException("Count", "Count must be >= 1.");
				count = value;
			}
		}

		/// <summary>
		/// The minimum response time (in milliseconds)
		/// </summary>
		public uint MinRTT
		{
			get { return minRTT; }
		}

		/// <summary>
		/// Maximum response time (in milliseconds)
		/// </summary>
		public uint MaxRTT
		{
			get { return maxRTT; }
		}

		/// <summary>
		/// Average response time (in milliseconds)
		/// </summary>
		public uint AvgRTT
		{
			get { return avgRTT; }
		}

		/// <summary>
		/// The number of ping requests sent since instance creation.
		/// </summary>
		public uint PacketsSent
		{
			get { return packSent; }
		}

		/// <summary>
		/// The number of ping replies received since instance creation.
		/// </summary>
		public uint PacketsReceived
		{
			get { return packRcvd; }
		}

		/// <summary>
		/// Gets the last good reply time.
		/// </summary>
		public DateTime LastGoodReplyTime
		{
			get{return lastGoodPing;}
		}

		/// <summary>
		/// Gets the last failed reply time.
		/// </summary>
		public DateTime LastFailedReplyTime
		{
			get{return lastFailedPing;}
		}

		/// <summary>
		/// Get or Set whether to end the ping as soon as we get our first successful reply.
		/// </summary>
		public bool BreakOnReply
		{
			get { return breakOnReply;}
			set { breakOnReply=value;}
		}

		/// <summary>
		/// Gets the ICMP reply list.
		/// </summary>
		/// <value>The ICMP reply list.</value>
		public ICMP_ECHO_REPLY[] ICMPReplyList
		{
			get { return icmpReplyList;}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Call several echo requests - default count is 1.  If Ping is called without specifying a host or IPAddress,
		/// the default destination is the Loopback address (i.e. pinging your own computer).
		/// Returns true if one of the pings succeeds
		/// Returns true is ping is succesful 
		/// </summary>
		/// <returns></returns>
		public bool	Ping()
		{
			return Ping(count, timeout);
		}

		/// <summary>
		/// Pings the specified count.
		/// </summary>
		/// <param name="count">The count.</param>
		/// <returns></returns>
		public bool	Ping(int count)
		{
			return Ping(count, timeout);
		}

		/// <summary>
		/// Sends the specified count of pings, each one waiting for either timeout miliseconds
		///	for a reply, or untill one is received.
		/// </summary>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>Returns true if a reply was received.</returns>
		public bool	Ping(int count, int timeout)
		{
			ArrayList tmpList = new ArrayList(count);
			ICMP_ECHO_REPLY icmpReply;
			bool replyReceived = false;

			for( int i=0; i < count; i++ )
			{
				// Only the first address of the list is ever pinged.
				if ( Ping(addressList[0], timeout, out icmpReply) )
					replyReceived = true;

				tmpList.Add(icmpReply);
				if ( icmpDelegate != null )
				{
					icmpDelegate(icmpReply);
					// Yields the rest of the time slice so other threads can run after the
					// delegate returns.
					Thread.Sleep(0);
				}

				// replyReceived stays true once any ping succeeds, so every later failure in the
				// same run still updates lastGoodPing.
				if ( replyReceived )
					lastGoodPing = DateTime.Now;
				else
					lastFailedPing = DateTime.Now;


				if ( replyReceived && breakOnReply )
					break;
			}

			// The reply list is replaced on each run, but the RTT and packet counters keep
			// accumulating across runs.
			icmpReplyList = (ICMP_ECHO_REPLY[])tmpList.ToArray(typeof(ICMP_ECHO_REPLY));

			return replyReceived;
		}

		/// <summary>
		/// This method provides convenience to the caller that just needs to ping an ip.  
		///	The default values are:
		///		count =1
		///		timeout = DefaultTimeout
		///		dataSize = 32
		/// </summary>
		/// <param name="ipAddress">The ip address.</param>
		/// <returns>True if a reply was received.</returns>
		public static bool	Ping(IPAddress ipAddress)
		{
			ICMP icmpObj;
			return Ping(ipAddress, 1, DefaultTimeout, false, out icmpObj);
		}

		/// <summary>
		/// Pings the specified ip address.
		/// </summary>
		/// <param name="ipAddress">The ip address.</param>
		/// <param name="count">The count.</param>
		/// <returns>True if a reply was received.</returns>
		public static bool Ping(IPAddress ipAddress, int count)
		{
			ICMP icmpObj;
			return Ping(ipAddress, count, DefaultTimeout, false, out icmpObj);
		}

		/// <summary>
		/// Pings the specified ip address.
		/// </summary>
		/// <param name="ipAddress">The ip address.</param>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns>True if a reply was received.</returns>
		public static bool Ping(IPAddress ipAddress, int count, int timeout)
		{
			ICMP icmpObj;
			return Ping(ipAddress, count, timeout, false, out icmpObj);
		}

		/// <summary>
		/// Pings the specified ip address.
		/// </summary>
		/// <param name="ipAddress">The ip address.</param>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="breakOnReply">if set to <c>true</c> [break on reply].</param>
		/// <returns></returns>
		public static bool Ping(IPAddress ipAddress, int count, int timeout, bool breakOnReply)
		{
			ICMP icmpObj;
			return Ping(ipAddress, count, timeout, breakOnReply, out icmpObj);
		}

		/// <summary>
		/// This method allows the caller to send an ICMP echo request to the specified IPAddress
		///	and obtain the potential echo responses.  Because we are waiting for possibly a 
		///	number of responses, we specify timeout to be a timeout value in milliseconds for each
		///	request.
		/// </summary>
		/// <param name="ipAddress">The IP address to echo.</param>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="breakOnReply">if set to <c>true</c> [break on reply].</param>
		/// <param name="icmpObj">The ICMP object.</param>
		/// <returns></returns>
		public static bool Ping(IPAddress ipAddress, int count, int timeout, bool breakOnReply, out ICMP icmpObj)
		{
			if ( ipAddress == null )
				throw new ArgumentNullException("ipAddress", "ipAddress is null.");
			// Only zero is rejected here; a negative count makes the loop in Ping run no times and
			// return false.
			if ( count == 0 )
				throw new ArgumentOutOfRangeException("count", "count must be greater then 0.");

			ICMP tmpPing = new ICMP(ipAddress);
			tmpPing.Count = count;
			tmpPing.Timeout = timeout;
			tmpPing.BreakOnReply = breakOnReply;
			icmpObj = tmpPing;
			
			return tmpPing.Ping();
		}

		/// <summary>
		/// This method provides convenience to the caller that just needs to ping a host.  
		///	The default values are:
		///		count =1
		///		timeout = DefaultTimeout
		///		dataSize = 32
		/// </summary>
		/// <param name="hostName">Name of the host.</param>
		/// <returns></returns>
		public static bool	Ping(string hostName)
		{
			ICMP icmpObj;
			return Ping(hostName, 1, DefaultTimeout, false, out icmpObj);
		}

		/// <summary>
		/// Pings the specified host name.
		/// </summary>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="count">The count.</param>
		/// <returns></returns>
		public static bool Ping(string hostName, int count)
		{
			ICMP icmpObj;
			return Ping(hostName, count, DefaultTimeout, false, out icmpObj);
		}

		/// <summary>
		/// Pings the specified host name.
		/// </summary>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <returns></returns>
		public static bool Ping(string hostName, int count, int timeout)
		{
			ICMP icmpObj;
			return Ping(hostName, count, timeout, false, out icmpObj);
		}

		/// <summary>
		/// Pings the specified host name.
		/// </summary>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="breakOnReply">if set to <c>true</c> [break on reply].</param>
		/// <returns></returns>
		public static bool Ping(string hostName, int count, int timeout, bool breakOnReply)
		{
			ICMP icmpObj;
			return Ping(hostName, count, timeout, breakOnReply, out icmpObj);
		}

		/// <summary>
		/// This method allows the caller to send an ICMP echo request to the specified Host
		///	and obtain the potential echo responses.  Because we are waiting for possibly a 
		///	number of responses, we specify timeout to be a timeout value in milliseconds for each
		///	request.
		/// </summary>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="count">The count.</param>
		/// <param name="timeout">The timeout.</param>
		/// <param name="breakOnReply">if set to <c>true</c> [break on reply].</param>
		/// <param name="icmpObj">The ICMP object.</param>
		/// <returns></returns>
		public static bool Ping(string hostName, int count, int timeout, bool breakOnReply, out ICMP icmpObj)
		{
			if ( hostName == null )
				throw new ArgumentNullException("hostName", "hostName is null.");
			if ( count == 0 )
				throw new ArgumentOutOfRangeException("count", "count must be greater then 0.");
			
			ICMP tmpPing = new ICMP(hostName);
			// The field is set directly, bypassing the Count setter's check for values below 1.
			tmpPing.count = count;
			tmpPing.Timeout = timeout;
			tmpPing.BreakOnReply = breakOnReply;
			icmpObj = tmpPing;

			return tmpPing.Ping();			
		}




		///<summary>
		///Convenience Method on Object
		///</summary>
		///<returns></returns>
		public override string ToString()
		{
			return GetReplyString();
		}

		/// <summary>
		/// Retreives a list of sucessfull pingers.
		/// </summary>
		/// <param name="Targets">The targets.</param>
		/// <param name="Timeout">The timeout.</param>
		/// <param name="ThreadCount">The thread count.</param>
		/// <param name="ReturnICMPObject">if set to <c>true</c> [return ICMP object].</param>
		/// <returns>ArrayList of the targets (or their ICMP objects) that replied.</returns>
		public static ArrayList GetPingRespondees(ArrayList Targets, int Timeout, int ThreadCount, bool ReturnICMPObject)
		{
			// Create an empty ArrayList to collect those that echo.            
			ArrayList Respondees = new ArrayList();
			try
			{                
				// Create a Queue based on the passed in Targets.
				Queue q = new Queue(Targets);

				// Make sure that we have valid number of threads.
				if (ThreadCount < 1)
					ThreadCount = 1;
				// The worker count is clamped to 1 through 20.
				if (ThreadCount > 20)
					ThreadCount = 20;

				ArrayList m_Threads = new ArrayList();
						
				// Loop through to create all of the threads and start em' up!
				for(int i = 0; i < ThreadCount; i++)
				{					
					GetRespondeesThread GRThread = new GetRespondeesThread(q, Respondees, Timeout, ReturnICMPObject);
					Thread thread = new Thread(new ThreadStart(GRThread.ThreadProc));
					thread.Priority = ThreadPriority.BelowNormal;
					m_Threads.Add(thread);
					thread.Name = "Ping_" + i;
					thread.Start();
					
				}

				// Loop through and wait until all the threads are done.
				foreach(Thread thread in m_Threads)
				{
					thread.Join();
				}
			   
			}              

			catch(Exception){}
                    
			// Return the Respondees.
			return Respondees;

		}

		#endregion

		#region Helper Methods


		/// <summary>
		/// Builds the message to return when .ToString is called or if the user calls
		///	GetReplyString (which simply is syntactic sugar for .ToString()
		/// </summary>
		/// <returns></returns>
		private string GetReplyString()
		{
			if ( icmpReplyList == null || icmpReplyList.Length == 0 )
				return "";
			string localHost;
			string localFQDN;
			if ( hostName == null )
				localHost = "";
			else
				localHost = hostName;
			if ( fqdn == null )
				localFQDN = "";
			else
				localFQDN = fqdn;

			if ( addressList == null || addressList.Length < 1 )
				return string.Format("Ping request could not find host {0}. Please check the name and try again.", localHost);

			StringBuilder sb = new StringBuilder();
			if ( localFQDN.Length == 0 )
				sb.Append( string.Format("Pinging {0} with {1} bytes of data:\n", addressList[0].ToString(), sendData.Length) );
			else
				sb.Append( string.Format("Pinging {0} [{1}] with {2} bytes of data:\n", localFQDN, addressList[0].ToString(), sendData.Length) );
			sb.Append("\n");
			uint lost = 0;
			uint lossRate = 0;
			uint sent = 0;
			uint received = 0;
			uint minRTT = 0;
			uint maxRTT = 0;
			uint avgRTT = 0;
			bool goodTTL = false;
			for( int i=0; i < icmpReplyList.Length; i++ )
			{
				ICMP_ECHO_REPLY icmpReply = icmpReplyList[i];
				sent ++;

				// Failed replies still count toward the min, max and average here, with whatever
				// RoundTripTime they hold.
				if ( icmpReply.Status == 0 )
					received++;

				if ( i == 0 )
				{
					minRTT = icmpReply.RoundTripTime;
					maxRTT = icmpReply.RoundTripTime;
					avgRTT = icmpReply.RoundTripTime;
				}
				else
				{
					if ( icmpReply.RoundTripTime < minRTT )
						minRTT = icmpReply.RoundTripTime;
					if ( icmpReply.RoundTripTime > maxRTT )
						maxRTT = icmpReply.RoundTripTime;
					// This is not a true mean: each new RTT is halved in with the previous value.
					// Example: 10, 20, 40 gives (10+20)/2=15, then (15+40)/2=27.
					avgRTT = (avgRTT + icmpReply.RoundTripTime)/2;
				}
				if ( icmpReply.Status == 0 )
					goodTTL = true;
				sb.Append(icmpReply.ToString());
				sb.Append("\n");
			}

			// Lets compute how many were lost.
			lost = sent - received;
			if ( lost == 0 )
				lossRate = 0;
			else if ( lost == sent )
				lossRate = 100;
			else
				lossRate = (lost * 100) / sent;

			sb.Append("\n");
			sb.Append(string.Format("Ping statistics for {0}:\n", addressList[0].ToString()));
			sb.Append(string.Format("    Packets: Sent = {0}, Received = {1}, Lost = {2} ({3}% loss),\n", sent, received, lost, lossRate));
			if ( goodTTL )
			{
				sb.Append("Approximate round trip times in milliseconds:\n");
				sb.Append(string.Format("    Minimum = {0}ms, Maximum = {1}ms, Average = {2}ms\n", minRTT, maxRTT, avgRTT));
			}

			return sb.ToString();
		}

		/// <summary>
		/// Physically delegates the ICMP request.
		/// Return true if ping succeeded.
		/// </summary>
		/// <param name="ipAddress">Destination</param>
		/// <param name="timeout">Timeout in milliseconds</param>
		/// <param name="icmpReply">Reply</param>
		/// <returns>Returns true if the Ping was sucessfull</returns>
		internal bool Ping(IPAddress ipAddress, int timeout, out ICMP_ECHO_REPLY icmpReply)
		{
			if ( ipAddress == null )
				throw new ArgumentNullException("ipAddress", "ipAddress is null.");
			if ( sendData == null )
				throw new ArgumentNullException("sendData", "sendData is null.");
			if ( sendData.Length > ushort.MaxValue )
				throw new ArgumentOutOfRangeException("sendData", "sendData length greater then ushort max range.");
			if ( timeout > MaxTimeout )
				throw new ArgumentOutOfRangeException("timeout", "timeout greater then MaxTimeout.");

			ushort sendSize = (ushort)sendData.Length;
			// The reply buffer holds one reply structure plus the echoed data, with at least 8
			// data bytes. Example: 32 bytes of data gives the structure size plus 32.
			ushort replySize = (ushort)(Marshal.SizeOf(typeof(ICMP_ECHO_REPLY)) + Math.Max(sendSize, (ushort)8));

			IntPtr  replyBuff=IntPtr.Zero;
			IntPtr sendDataPtr = IntPtr.Zero;
			GCHandle pinnedDataObject = new GCHandle();
			GCHandle pinnedBuffObject = new GCHandle(); 
			try
			{
				pinnedDataObject = GCHandle.Alloc(this.sendData, GCHandleType.Pinned);
				sendDataPtr = pinnedDataObject.AddrOfPinnedObject();

				byte[] replyBuffArray=new byte[replySize];

				pinnedBuffObject = GCHandle.Alloc(replyBuffArray, GCHandleType.Pinned);
				replyBuff = pinnedBuffObject.AddrOfPinnedObject();
			
				//Turn in to hex for the IP Address
				uint hexAddress = BitConverter.ToUInt32(ipAddress.GetAddressBytes(), 0); 

				//Call IcmpSendEcho
				uint bytesReceived = IcmpSendEcho(
						hICMP,			//Handle to ICMP session
						hexAddress,		//Destination
						sendDataPtr,	//Pointer to the send buffer
						sendSize,		//Size of send buffer
						IntPtr.Zero,	//Pointer to IP header options (Can be null)
						replyBuff,		//Pointer to reply bufer
						replySize,		//Size of reply buffer
						timeout);		//In milliseconds
				// packSent counts every attempt, while packRcvd below counts only calls that
				// returned a reply, even one with a non-zero status.
				packSent ++;

				// Zero replies means the request failed or timed out; the last Win32 error is
				// stored as the status of an otherwise empty reply.
				if ( bytesReceived == 0 )
				{
					int retVal = Marshal.GetLastWin32Error();

					icmpReply = new ICMP_ECHO_REPLY();
					icmpReply.Status = (IPStatus)retVal;
					return false;
				}
			
				packRcvd ++;
				
				ICMP_ECHO_REPLY[] icmpReplies = new ICMP_ECHO_REPLY[bytesReceived];

				//Parse bytes received...we could recieve several?
				for(int i = 0; i < bytesReceived; i ++)
				{
					// Each reply structure is read in turn, and the pointer is advanced by one
					// structure size per reply.
					icmpReplies[i] = (ICMP_ECHO_REPLY)Marshal.PtrToStructure(replyBuff, typeof(ICMP_ECHO_REPLY));
					replyBuff = new IntPtr(replyBuff.ToInt64() + Marshal.SizeOf(typeof(ICMP_ECHO_REPLY)));
				}
				
				//Our return value
				icmpReply = icmpReplies[0];
				if ( icmpReply.Status == 0 )
				{
					// A minRTT of zero is treated as unset, so a genuine 0 ms reply never locks
					// the minimum at zero for later replies.
					if ( minRTT == 0 || icmpReply.RoundTripTime < minRTT )
						minRTT = icmpReply.RoundTripTime;
					if ( icmpReply.RoundTripTime > maxRTT )
						maxRTT = icmpReply.RoundTripTime;
					// Running mean over successful replies only. Example: an average of 10 over 3
					// replies plus a new RTT of 30 gives (30 + 2*10... ) with packRcvd 4, (30 +
					// 3*10)/4 = 15.
					avgRTT = (icmpReply.RoundTripTime + (packRcvd-1) * avgRTT) / packRcvd;
					return true;
				}

				return false;

			}
			catch(System.Exception e)
			{
				// Any failure, including one from the native call, is rethrown wrapped, so callers
				// see ApplicationException rather than the original type.
				throw new ApplicationException("General exception. See Inner Exception for details.", e);
			}
			finally
			{
				
				// Both handles are freed even when only one was allocated or the call threw; a
				// default GCHandle is never allocated.
				pinnedDataObject.Free();
				pinnedBuffObject.Free();
			}
		
		}


		/// <summary>
		/// Copies the specified bytes array to the sendData array.
		/// </summary>
		/// <param name="sendString">The send string.</param>
		private void SetSendData(string sendString)
		{
			// Null and empty input both give an empty send buffer.
			if ( sendString == null || sendString.Length == 0 )
				sendString = "";
			sendData = Encoding.ASCII.GetBytes(sendString);
		}

		/// <summary>
		/// Allocates a buffer to the specified size, and initializes the buffer with a 
		///	default string.
		/// </summary>
		/// <param name="size">Size.</param>
		private void SetSendData(int size)
		{
			if ( size <= 0 )
			{
				sendData = new byte[0];
				return;
			}
			string defStr = defaultSendData;
			byte[] newData = null;
			if ( size < defStr.Length )
			{
				// Sizes below the default text length are filled entirely with '1'; larger sizes
				// keep the text and pad with '1'. Example: size 5 gives "11111", size 14 gives the
				// text plus three '1's.
				defStr = new string('1', size);
			}
			else
			{
				defStr =  defStr.PadRight(size, '1');
			}
			newData = Encoding.ASCII.GetBytes(defStr);
			sendData = newData;
		}

		/// <summary>
		/// Return true if the string is a valid Ipv4 address.
		/// </summary>
		/// <param name="ipString">String to check</param>
		/// <returns>True if the ipString is a valid Ipv4 address.</returns>
		private static bool IsIPAddress(string ipString, out IPAddress ipAddress)
		{
			ipAddress = IPAddress.Any;
			//null check.
			if( ipString == null ) 
				return false;

			//'clean it up
			ipString = ipString.Trim();

			//check length
			if( ipString.Length < 7 || ipString.Length > 15 )
				return false;

			//check for invalid characters (anything besides numbers or a '.'
			foreach(char c in ipString)
			{
				// char.IsNumber accepts non-ASCII digits; IsByte then rejects them, so such input
				// returns false.
				if(!char.IsNumber(c) && c!='.')
					return false;
			}

			//check for four octets (may miss extra dots.
			string[] ipOctets = ipString.Split('.');
			if( ipOctets == null || ipOctets.Length != 4 )
				return false;

			//check the octects.
			byte[] ipBytes = new byte[4];
			try
			{
				for(int i=0; i<4; i++)
				{
					//check that there is something there.
					if( ipOctets[i] == null || ipOctets[i].Length < 1 || ipOctets[i].Length > 3 )
						return false;

					//convert it
					if(!IsByte(ipOctets[i], out ipBytes[i]))
						return false;
				}

				// The four bytes are combined in array order, so the resulting IPAddress keeps the
				// dotted order of the string.
				uint ipUint = BitConverter.ToUInt32(ipBytes, 0);
				ipAddress = new IPAddress(ipUint);
				return true;
			}
			catch //'catch all'
			{
				return false;
			}
		}

		/// <summary>
		/// Determines whether the specified string is byte.
		/// </summary>
		/// <param name="str">The string.</param>
		/// <param name="val">The val.</param>
		/// <returns>
		/// 	<c>true</c> if the specified string is byte; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsByte( string str, out byte val)
		{
			val = 0;
			if ( str == null )
				return false;
			char[] cArray = str.ToCharArray();
			return IsByte(cArray, out val);
		}

		/// <summary>
		/// Determines whether is byte the specified c array.
		/// </summary>
		/// <param name="cArray">The c array.</param>
		/// <param name="val">The val.</param>
		/// <returns>
		/// 	<c>true</c> if the specified c array is byte; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsByte(char[] cArray, out byte val)
		{
			val = 0;
			if ( cArray == null || cArray.Length == 0 || cArray.Length > 3 )
				return false;

			int m = 1;
			int tmp = 0;
			byte tmpByte = 0;
			for( int i = cArray.Length-1; i >= 0; i-- )
			{
				if ( cArray[i] > '9' || cArray[i] < '0' )
					return false;				
				// Each digit is read from the last to the first and multiplied by a growing power
				// of ten. Example: "255" gives 5 + 50 + 200.
				tmpByte = (byte)(cArray[i]-0x30);
				tmp = tmp + tmpByte*m;
				m *= 10;
			}

			// At most three digits reach here, so the largest possible value is 999 and no
			// overflow can occur.
			if ( tmp > 255 )
				return false;
			val = (byte)tmp;
			return true;
		}

		#endregion


		//Handles the thread operations to ping large groups of machines.
		private class GetRespondeesThread
		{

			//Private variables
			private Queue m_qTargets;			
			private ArrayList m_alRespondees;
			private int m_iTimeout;
			private bool m_bReturnICMPObject;
			


			public GetRespondeesThread(Queue Targets, ArrayList Respondees, int Timeout, bool ReturnICMPObject)
			{
				m_qTargets = Targets;				
				m_alRespondees = Respondees;
				m_iTimeout = Timeout;
				m_bReturnICMPObject = ReturnICMPObject;
			}

			/// <summary>  
			/// Thread entry point. Pings the targets taken from the shared queue
			/// until the queue is empty.
			/// </summary>
			public void ThreadProc()
			{

				//Create a string to hold our target.
				string strTarget=null;
			
				while(true)
				{
					try
					{
						//Lock on the output queue while we dequeue an item...if we don't
						//lock a double array indexed exception can occur.
						lock(m_qTargets)
						{
							//Break out of the thread loop if we are out of targets to process
							if(m_qTargets.Count==0)
								break;

							//Otherwise dequeue a target
							strTarget=(string)m_qTargets.Dequeue();
						}

						//Create a new ICMP object...we no longer are holding the lock
						//.. so other threads can be processing while we are processed.
						if ( m_bReturnICMPObject )
						{
							ICMP tmpPing=null;

							//Needed to support pinging objects with a qualified search string.
							//by definition the format is <Domain>\<Specific Server>
							if( strTarget.IndexOf(@"\") >0)
							{
							
								//Strip the machine name off of the domain prefix.
								string[] pattern = strTarget.Split('\\');              
								string strDomain = pattern[0].ToUpper();
								string strServer = pattern[1].ToUpper();
							
								//Ping the machine name.
								if( ICMP.Ping(strServer, 1, m_iTimeout, true, out tmpPing) )
								{
									lock(m_alRespondees)
									{
										//Store the machines that replied into the array list.
										m_alRespondees.Add(tmpPing);
									}
								}
								// After pinging the server name, the stored host name is reset to
								// the full domain-qualified target.
								tmpPing.hostName = strTarget;
							}

							else
							{

								//Create a ICMP object, and set our local variable to it
								if( ICMP.Ping(strTarget, 1, m_iTimeout, true, out tmpPing) )
								{
									lock(m_alRespondees)
									{
										//Store the machines that replied into the array list.
										m_alRespondees.Add(tmpPing);
									}
								}

							}
						}
						else
						{
							//Needed to support pinging objects with a qualified search string.
							//by definition the format is <Domain>\<Specific Server>
							if( strTarget.IndexOf(@"\") >0)
							{
							
								//Strip the machine name off of the domain prefix.
								string[] pattern = strTarget.Split('\\');              
								string strDomain = pattern[0].ToUpper();
								string strServer = pattern[1].ToUpper();
							
								//Ping the machine name.
								if( ICMP.Ping(strServer, 1, m_iTimeout) )
								{
									lock(m_alRespondees)
									{
										//Store the machines that replied into the array list.
										m_alRespondees.Add(strTarget);
									}
								}								
								
							}

							else
							{

								//Ping the target as given.
								if( ICMP.Ping(strTarget, 1, m_iTimeout) )
								{
									lock(m_alRespondees)
									{
										//Store the machines that replied into the array list.
										m_alRespondees.Add(strTarget);
									}
								}

							}
							
						}
													
					}

					//Eat errors.
					catch(Exception){}            
				}

			}

		}
	}
}
