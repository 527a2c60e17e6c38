using System;
using System.Threading;

namespace UnleashIt
{
	/// <summary>
	/// Lets a delegate with arguments run where a ThreadStart is wanted:
	/// (ThreadStart)new DelegateAdapter(someDelegate, args).
	/// </summary>
	public class DelegateAdapter
	{
		private Delegate	m_target;
		private object[]	m_args;

		public DelegateAdapter(Delegate target) : this(target, null)
		{
		}

		public DelegateAdapter(Delegate target, object[] args)
		{
			m_target	= target;
			m_args		= args;
		}

		public void Invoke()
		{
			m_target.DynamicInvoke(m_args);
		}

		public static explicit operator ThreadStart(DelegateAdapter adapter)
		{
			return new ThreadStart(adapter.Invoke);
		}
	}
}
