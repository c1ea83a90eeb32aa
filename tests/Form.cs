using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scatto.Tests
{
	/// <summary>
	/// The game's form, reached through reflection as the program's own handlers are private.
	/// </summary>
	class Form
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		// Kept alive for the whole run: libgdiplus is not safe to finalize under a running form.
		static readonly System.Collections.ArrayList forms = new System.Collections.ArrayList();
		public readonly global::Scatto.Scatto It = new global::Scatto.Scatto();

		public Form()
		{
			forms.Add(It);
			// The board's bitmap is static and the next form replaces it, while this form's timers
			// still draw on it: freed, that bitmap corrupted the heap.
			forms.Add(global::Scatto.Scatto.boardOff);
		}

		public T Get<T>(string name)
		{
			return (T)typeof(global::Scatto.Scatto).GetField(name, All).GetValue(It);
		}

		public void Set(string name, object value)
		{
			typeof(global::Scatto.Scatto).GetField(name, All).SetValue(It, value);
		}

		public object Call(string name, params object[] args)
		{
			foreach (MethodInfo method in typeof(global::Scatto.Scatto).GetMethods(All))
			{
				if (method.Name == name && method.GetParameters().Length == args.Length)
					return method.Invoke(It, args);
			}
			throw new MissingMethodException(name);
		}

		public void Click(string handler)
		{
			Call(handler, It, EventArgs.Empty);
		}

		/// <summary>A tap on a control or, with null, on the form.</summary>
		public void Tap(Control control, int x, int y)
		{
			control = control ?? It;
			control.GetType().GetMethod("OnMouseDown", All).Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
		}

		/// <summary>Runs the animation timer's ticks until the move has ended.</summary>
		public void Settle()
		{
			for (int tick = 0; Get<bool>("ballgo") && tick < 1000; tick++)
				Call("DoBalls", It, EventArgs.Empty);
		}
	}
}
