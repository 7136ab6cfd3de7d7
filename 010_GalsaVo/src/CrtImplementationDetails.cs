/*
 * Defines the exception types used when a module fails to load, a per-domain list of unload
 * callbacks, a native exception-pointer wrapper and a set of assembly-level marker attributes.
 * ModuleLoadExceptionHandlerException keeps two failures: the primary one in InnerException and a
 * second one in NestedException. ToString prints both, and serialization writes NestedException
 * out and reads it back. ModuleUninitializer is a single stack of EventHandlers that its static
 * constructor creates. It hooks the current AppDomain's DomainUnload and ProcessExit events to one
 * method. AddHandler and that method share one lock, so registering a handler and running the
 * handlers never overlap.
 */
using System;
using System.Collections;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;
using std;
using CrtImplementationDetails;

namespace CrtImplementationDetails
{
	[Serializable]
	internal class Exception : System.Exception
	{
		protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public Exception(string message, System.Exception innerException) : base(message, innerException)
		{
		}

		public Exception(string message) : base(message)
		{
		}
	}
	[Serializable]
	internal class ModuleLoadException : System.Exception
	{
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
		{
		}

		public ModuleLoadException(string message) : base(message)
		{
		}
	}
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// The layout of the report ToString builds.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
		/// <summary>
		/// Holds the second failure, separate from InnerException, which holds the primary one; it
		/// may be null.
		/// </summary>
		private System.Exception nestedException;

		public System.Exception NestedException
		{
			get
			{
				return nestedException;
			}
			set
			{
				nestedException = value;
			}
		}

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Reads back the value GetObjectData stores under the same "NestedException" key, so
			// both key strings must match or the nested exception is lost.
			NestedException = (System.Exception)info.GetValue("NestedException", typeof(System.Exception));
		}

		public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
		{
			NestedException = nestedException;
		}

		public override string ToString()
		{
			string innerText;
			string nestedText;
			// A missing part becomes an empty string, so its start and end markers still print
			// with nothing between them; with no nested exception, the nested block is just the
			// two marker lines.
			if (InnerException != null)
			{
				innerText = InnerException.ToString();
			}
			else
			{
				innerText = string.Empty;
			}
			if (NestedException != null)
			{
				nestedText = NestedException.ToString();
			}
			else
			{
				nestedText = string.Empty;
			}
			// {0} receives the runtime type, so a subclass prints its own name; a null Message
			// prints as empty.
			return string.Format(formatString, GetType(), Message ?? string.Empty, innerText ?? string.Empty, nestedText ?? string.Empty);
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// The base data is written first, then the nested exception is added under the key the
			// deserializing constructor reads.
			info.AddValue("NestedException", NestedException, typeof(System.Exception));
		}
	}
	/// <summary>
	/// Singleton whose stack holds the handlers to run when the domain unloads or the process
	/// exits; handlers are only pushed, never popped.
	/// </summary>
	internal class ModuleUninitializer : Stack
	{
		/// <summary>
		/// Shared by AddHandler and SingletonDomainUnload, so a handler cannot be pushed while the
		/// stack is being enumerated.
		/// </summary>
		private static object @lock;
		internal static ModuleUninitializer _ModuleUninitializer;
		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			// Marks the following try as a constrained region; the Monitor.Enter overload sets
			// lockTaken only once the lock is held, so finally releases only a lock that was
			// actually taken.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				// Prepares the handler when it is registered, so it can run inside the constrained
				// region during unload.
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			// The lock is created before the instance, so it exists before any AddHandler call can
			// use it.
			@lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			// One delegate serves both events, so both go through the same locked loop.
			EventHandler eventHandler = SingletonDomainUnload;
			AppDomain.CurrentDomain.DomainUnload += eventHandler;
			AppDomain.CurrentDomain.ProcessExit += eventHandler;
		}

		[SecurityCritical]
		[PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				// Stack enumerates from the top, so handlers run newest first: if A is added and
				// then B, B runs before A.
				foreach (EventHandler handler in this)
				{
					handler(source, arguments);
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(@lock);
				}
			}
		}
	}
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : System.Exception
	{
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// The only public constructor takes no arguments, so Message is the base class default.
		/// </summary>
		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
namespace std
{
	/// <summary>
	/// Fixed 8-byte sequential layout with no managed fields; its contents are handled only through
	/// the NativeModule functions.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct exception_ptr
	{
		[SpecialName]
		public static unsafe void Copy(exception_ptr* destination, exception_ptr* source)
		{
			// A null destination makes the call do nothing; source is passed on without a check.
			if (destination != null)
			{
				NativeModule.__ExceptionPtrCopy((void*)destination, (void*)source);
			}
		}

		[SpecialName]
		public static unsafe void Destroy(exception_ptr* target)
		{
			// Forwards target without a null check.
			NativeModule.__ExceptionPtrDestroy((void*)target);
		}
	}
}
namespace vc.cppcli.attributes.i
{
	/// <summary>
	/// The constructor discards name, so the attribute only marks the assembly; AllowMultiple lets
	/// the same assembly carry it several times. The same class is repeated in each of the
	/// namespaces that follow.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
namespace vc.cppcli.attributes.j
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
namespace vc.cppcli.attributes.o
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
namespace vc.cppcli.attributes.q
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
namespace vc.cppcli.attributes.v
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
namespace vc.cppcli.attributes.w
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	internal class CppInlineNamespaceAttribute : Attribute
	{
		public CppInlineNamespaceAttribute(string name)
		{
		}
	}
}
