/*
 * Base for a queued unit of work: a derived class supplies a condition and an action through Init,
 * the queue subscribes to completion and runs the action, and the action reports back through
 * CommandCompleted.
 */
using System;

namespace BelmeZa
{
	public abstract class Command : IDisposable
	{
		
		public Func<bool> CommandCondition
		{
			get
			{
				return m_CommandCondition;
			}
		}
		#region Events
		
		private Action<Command, bool> m_OnCommandCompleted;
		
		internal event Action<Command, bool> OnCommandCompleted
		{
			add
			{
				m_OnCommandCompleted += value;
			}
			remove
			{
				m_OnCommandCompleted -= value;
			}
		}
		#endregion
		
		private Func<bool> m_CommandCondition;
		
		private Action<Command> m_CommandAction;
		
		public Action<Command> CommandAction
		{
			get
			{
				return m_CommandAction;
			}
		}
		
		/// <summary>
		/// Derived constructors must call this; otherwise the queue invokes null delegates.
		/// </summary>
		protected void Init(Func<bool> commandCondition, Action<Command> tokenAction)
		{
			m_CommandCondition = commandCondition;
			m_CommandAction = tokenAction;
		}
		
		public virtual void Dispose()
		{
			m_CommandCondition = null;
			m_CommandAction = null;
		}
		
		[Obsolete("You should call 'CommandCompleted' instead.")]
		public void ActionCompleted (bool success)
		{
			CommandCompleted(success);
		}
		
		/// <summary>
		/// Without a subscriber, as before the queue starts this command, nothing happens.
		/// </summary>
		public void CommandCompleted (bool success)
		{
			if (m_OnCommandCompleted != null)
			{
				m_OnCommandCompleted (this, success);
			}
		}
	}
}
