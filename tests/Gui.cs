using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using solvoDor.iQNetScan;

namespace solvoDor.Tests
{
	/// <summary>
	/// Runs the iQNetScan GUI (MainApp.Main) in an application domain of its own, from an
	/// installation folder and with its config, as the README's start command does. A script (a
	/// static method of the tests taking this object) runs on a thread beside the GUI's and
	/// drives the forms on the GUI's thread: it calls their handlers, answers their message boxes
	/// and reads what they show.
	/// </summary>
	public class Gui : MarshalByRefObject
	{
		Thread m_ui;

		/// <summary>The arguments the test gave the script.</summary>
		public string[] Args;

		/// <summary>
		/// Starts the GUI from Folder (whose iQNetScan.exe.config gets the service's Port) and runs
		/// the script; a failure of the script fails the test.
		/// </summary>
		public static void Run(string Folder, int Port, string Script, params string[] Args)
		{
			string config = Path.Combine(Folder, "iQNetScan.exe.config");
			XmlDocument xd = new XmlDocument();
			xd.Load(config);
			((XmlElement)xd.SelectSingleNode("configuration/appSettings/add[@key='iQNetScan Port']")).SetAttribute("value", Port.ToString());
			xd.Save(config);

			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = Folder;
			setup.ConfigurationFile = config;
			AppDomain domain = AppDomain.CreateDomain("iQNetScan", null, setup);
			string failure;
			bool ended = false;
			try
			{
				Gui gui = (Gui)domain.CreateInstanceFromAndUnwrap(typeof(Gui).Assembly.Location, typeof(Gui).FullName);
				gui.Args = Args;
				failure = gui.RunScript(Script);
				ended = gui.Ended();
			}
			finally
			{
				// A domain whose GUI thread could not be ended is left idle (its thread is a
				// background one), as unloading it would abort the loop into MainApp's error box.
				if (ended)
					AppDomain.Unload(domain);
			}
			if (failure != null)
				throw new Exception(failure);
		}

		bool Ended()
		{
			return !m_ui.IsAlive;
		}

		string RunScript(string Script)
		{
			MethodInfo script = null;
			foreach (Type type in typeof(Gui).Assembly.GetTypes())
				if (script == null)
					script = type.GetMethod(Script, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			m_ui = new Thread(delegate () { solvoDor.iQNetScan.GUI.MainApp.Main(); });
			m_ui.SetApartmentState(ApartmentState.STA);
			m_ui.IsBackground = true;
			m_ui.Start();
			string failure = null;
			try
			{
				script.Invoke(null, new object[] { this });
			}
			catch (TargetInvocationException ex)
			{
				failure = ex.InnerException.ToString();
				Console.WriteLine(failure);
			}
			// Whatever is still open is closed, so the GUI's Main returns; a message loop left
			// without a window is ended through the thread's context. No test needs this end: a
			// loop that still runs after these tries has lost its quit message and is aborted.
			for (int i = 0; i < 20 && m_ui.IsAlive; i++)
			{
				if (Forms().Count > 0)
					try { Boxes(); Post(Application.Exit); } catch (Exception) { }
				else if (m_context != null)
					m_context.Post(delegate { Application.ExitThread(); }, null);
				m_ui.Join(500);
			}
			// A loop that outlived every window would be aborted when the process ends, into
			// MainApp's error box that nobody closes: it is aborted now and the box closed.
			if (m_ui.IsAlive)
			{
				Console.WriteLine(Script + ": the GUI's loop outlived its windows");
				m_ui.Abort();
				for (int i = 0; i < 20 && m_ui.IsAlive; i++)
				{
					try { if (Forms().Count > 0) Post(Application.Exit); } catch (Exception) { }
					m_ui.Join(500);
				}
			}
			return failure;
		}

		/// <summary>The open forms, newest last.</summary>
		public List<Form> Forms()
		{
			for (int i = 0; ; i++)
			{
				try
				{
					List<Form> forms = new List<Form>();
					foreach (Form form in Application.OpenForms)
						forms.Add(form);
					return forms;
				}
				catch (InvalidOperationException)
				{
					if (i > 10) throw;
				}
			}
		}

		/// <summary>Waits for an open form of that type name (or control name).</summary>
		public Form WaitForm(string Name)
		{
			for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed < ServiceHost.Patience; )
			{
				foreach (Form form in Forms())
					if ((form.GetType().Name == Name || form.Name == Name) && form.IsHandleCreated && form.Visible)
						return form;
				if (!m_ui.IsAlive)
					throw new Exception("The GUI ended while waiting for " + Name);
				Thread.Sleep(100);
			}
			throw new TimeoutException("No form " + Name);
		}

		/// <summary>Runs Action on the GUI's thread and waits for it.</summary>
		public T Call<T>(Func<T> Action)
		{
			Form anchor = Anchor();
			IAsyncResult call = anchor.BeginInvoke(Action);
			if (!call.AsyncWaitHandle.WaitOne(ServiceHost.Patience))
			{
				// a dialog nobody expected holds the GUI's thread
				throw new TimeoutException("The GUI did not answer; " + Boxes());
			}
			return (T)anchor.EndInvoke(call);
		}

		public void Do(MethodInvoker Action)
		{
			Call(() => { Action(); return true; });
		}

		/// <summary>What the open message boxes say; they are closed.</summary>
		string Boxes()
		{
			string boxes = "open message boxes: ";
			foreach (Form form in Forms())
				if (form.GetType().Name == "iQMessageBox")
				{
					boxes += form.Text + ": " + form.GetType().GetProperty("Message").GetValue(form, null) + "; ";
					form.BeginInvoke(new MethodInvoker(form.Close));
				}
			return boxes;
		}

		/// <summary>Starts Action on the GUI's thread and returns at once (for actions that show a
		/// modal dialog).</summary>
		public void Post(MethodInvoker Action)
		{
			Anchor().BeginInvoke(Action);
		}

		SynchronizationContext m_context;

		Form Anchor()
		{
			for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed < ServiceHost.Patience; )
			{
				foreach (Form form in Forms())
					if (form.IsHandleCreated && !form.IsDisposed)
					{
						if (m_context == null)
							m_context = (SynchronizationContext)form.Invoke(new Func<SynchronizationContext>(() => SynchronizationContext.Current));
						return form;
					}
				Thread.Sleep(100);
			}
			throw new TimeoutException("No form of the GUI is open");
		}

		/// <summary>
		/// Waits for a message box, returns its caption and text ("caption: text"), closes it
		/// with Answer and waits until it has gone.
		/// </summary>
		public string Answer(DialogResult Answer)
		{
			Form box = WaitForm("iQMessageBox");
			string text = Call(() => box.Text + ": " + box.GetType().GetProperty("Message").GetValue(box, null));
			// the button of that answer is clicked
			Do(delegate
			{
				foreach (Control panel in box.Controls)
					foreach (Control button in panel.Controls)
						if (button is Button && ((Button)button).DialogResult == Answer)
							((Button)button).PerformClick();
			});
			WaitGone(box, "the box answered: " + text);
			return text;
		}

		/// <summary>Closes a form and waits until it has gone.</summary>
		public void Close(Form Window)
		{
			Do(Window.Close);
			WaitGone(Window, "the window closed: " + Window.Name);
		}

		/// <summary>
		/// Waits until a closed form has gone and, for a dialog, its loop has ended (Mono marks it
		/// no longer modal last): a call posted before that end would run inside the loop.
		/// </summary>
		public void WaitGone(Form Window, string What)
		{
			ServiceHost.WaitFor(() => !Forms().Contains(Window) && !Window.Modal, What);
		}

		/// <summary>
		/// Answers Count message boxes, the newest first (a service event may open one over
		/// another, which closes only after it), and returns what they said.
		/// </summary>
		public List<string> Answers(int Count)
		{
			List<string> texts = new List<string>();
			List<Form> answered = new List<Form>();
			while (texts.Count < Count)
			{
				Form box = null;
				WaitFor(() => (box = Forms().FindLast(f => f is iQMessageBox && f.Visible && !answered.Contains(f))) != null, "a message box after " + string.Join(" | ", texts));
				answered.Add(box);
				texts.Add(Call(() => box.Text + ": " + ((iQMessageBox)box).Message));
				Do(() => box.DialogResult = DialogResult.OK);
			}
			answered.ForEach(f => WaitGone(f, "the boxes answered: " + string.Join(" | ", texts)));
			return texts;
		}

		/// <summary>Calls a member (handler, method) of an object on the GUI's thread.</summary>
		public object Invoke(object Target, string Method, params object[] Args)
		{
			return Call(() => Method_(Target, Method, Args).Invoke(Target, Args));
		}

		/// <summary>Calls a member of an object on the GUI's thread and returns at once.</summary>
		public void Start(object Target, string Method, params object[] Args)
		{
			m_started = Anchor().BeginInvoke(new MethodInvoker(delegate { Method_(Target, Method, Args).Invoke(Target, Args); }));
		}

		IAsyncResult m_started;

		/// <summary>Waits until the member Start called has returned.</summary>
		public void Finish()
		{
			if (!m_started.AsyncWaitHandle.WaitOne(ServiceHost.Patience))
				throw new TimeoutException("The GUI did not finish; " + Boxes());
		}

		/// <summary>The method of that name whose parameters take the arguments.</summary>
		static MethodInfo Method_(object Target, string Method, object[] Args)
		{
			for (Type type = Target.GetType(); type != null; type = type.BaseType)
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == Method && m.GetParameters().Length == Args.Length && Array.TrueForAll(m.GetParameters(), p => Args[p.Position] == null || p.ParameterType.IsInstanceOfType(Args[p.Position])))
						return m;
			throw new MissingMethodException(Target.GetType().Name, Method);
		}

		/// <summary>A field or property of an object (read on the GUI's thread).</summary>
		public object Get(object Target, string Member)
		{
			return Call(() => Member_(Target, Member));
		}

		internal static object Member_(object Target, string Member)
		{
			for (Type type = Target as Type ?? Target.GetType(); type != null; type = type.BaseType)
			{
				object instance = Target is Type ? null : Target;
				FieldInfo field = type.GetField(Member, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (field != null)
					return field.GetValue(instance);
				PropertyInfo property = type.GetProperty(Member, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (property != null)
					return property.GetValue(instance, null);
			}
			throw new MissingMemberException(Target.GetType().Name, Member);
		}

		/// <summary>Waits until Condition (run on the GUI's thread) holds.</summary>
		public void WaitFor(Func<bool> Condition, string What)
		{
			for (Stopwatch watch = Stopwatch.StartNew(); watch.Elapsed < ServiceHost.Patience; Thread.Sleep(100))
				if (Call(Condition))
					return;
			throw new TimeoutException("Waited in vain for " + What + "; " + Boxes());
		}
	}
}
