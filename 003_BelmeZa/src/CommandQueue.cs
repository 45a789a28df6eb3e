using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// This class is the core class to use this system. Commands are executed one
    /// after the other; each command runs once its condition is true and the
    /// previous command has been completed.
    /// 
    /// In addition the 'Command' classes are inteded to be low level, and define very specific functionality.
    /// The command queue allows you to inject them in any context and even create your own custom ones.
    /// </summary>
    public class CommandQueue : IDisposable
    {
		#region Events
		
		private Action<bool> m_OnCommandQueueCompleted;
		
		/// <summary>
		/// Occurs when on command queue completed.
		/// </summary>
		public event Action<bool> OnCommandQueueCompleted
		{
			add
			{
				m_OnCommandQueueCompleted += value;
			}
			remove
			{
				m_OnCommandQueueCompleted -= value;
			}
		}
		#endregion
		
        /// <summary>
        /// The commands waiting to be executed.
        /// </summary>
        private List<Command> m_CommandList;

        /// <summary>
        /// The command currently being executed.
        /// </summary>
        private Command m_CurrentCommand;
		
        /// <summary>
        /// Initializes a new instance of the <see cref="CommandQueue"/> class.
        /// </summary>
        public CommandQueue()
        {
            m_CommandList = new List<Command>();
        }

        /// <summary>
        /// Disposes all Commands found in queue and InCurrentAction
        /// </summary>
        public void Dispose()
        {
            if (m_CommandList != null)
            {
				ClearCommand ();
				m_CommandList = null;
            }

            if (m_CurrentCommand != null)
            {
                m_CurrentCommand.Dispose();
                m_CurrentCommand = null;
            }
        }
		
		/// <summary>
		/// Reports from any command other than the running one are ignored with a warning, so a
		/// late or duplicate completion cannot advance the queue twice.
		/// </summary>
		private void Command_OnCommandCompleted (Command command, bool success) 
		{
			if( m_CurrentCommand != command )
			{
				Debug.LogWarning("The command that was just completed was not the m_CurrentCommand");
				return;
			}
			
			// The current command is disposed and cleared before dispatching, so a listener that
			// starts new work sees no running command.
			m_CurrentCommand.Dispose();
			m_CurrentCommand = null;
		
			// One failure drops every remaining command and reports the whole sequence as failed.
			if( !success )
			{
				ClearCommand();
				DispatchQueueCompleted (false);
			}
			else
			{
				ExecuteNextCommand();
			}
		}
		
		/// <summary>
		/// Scans from the front: commands whose condition is false are disposed and dropped, and
		/// the first whose condition is true becomes current.
		/// </summary>
		private void ExecuteNextCommand()
		{
			int count = m_CommandList.Count;
			if( count == 0 )
			{
				DispatchQueueCompleted(true);
				return;
			}
			
			// Failing commands are collected and removed after the scan, because removing them
			// inside the loop would shift the indexes being walked.
			List<Command> removalList = new List<Command>();
			for( int i = 0; i < count; i++ )
			{
				var command = m_CommandList[i];
				
				if( command.CommandCondition() )
				{
					// Removing the chosen command here is safe because the loop breaks right
					// after.
					m_CommandList.Remove(command);
					
					m_CurrentCommand = command;
					break;
				}
				else
				{
					// Condition not met, clear command
					command.Dispose();
					removalList.Add(command);
				}
			}
			
			for( int i = 0; i < removalList.Count; i++ )
			{
				m_CommandList.Remove( removalList[i] );
			}
			removalList.Clear();
			
			count = m_CommandList.Count;
			
			// Reached when every remaining condition failed; an empty queue counts as success.
			if( (m_CurrentCommand == null) && (count == 0) )
			{
				DispatchQueueCompleted(true);
			}
			
			if( m_CurrentCommand != null )
			{
				// Subscribing before invoking the action means a command that completes
				// synchronously inside its action is still seen.
				m_CurrentCommand.OnCommandCompleted += Command_OnCommandCompleted;
				m_CurrentCommand.CommandAction(m_CurrentCommand);
			}
		}
		
		private void DispatchQueueCompleted (bool success)
		{
			if (m_OnCommandQueueCompleted != null)
			{
				m_OnCommandQueueCompleted(success);
			}
		}
		
		/// <summary>
		/// Adds the command.
		/// </summary>
		/// <param name="commandAction">The command that will be executed asap</param>
		public void AddCommand (Action<Command> commandAction)
        {
			// A condition that is always true makes the command run as soon as it reaches the
			// front.
			SimpleCommand command = new SimpleCommand( () => true, commandAction );
            AddCommand(command);
        }
		
		/// <summary>
		/// Adds the command.
		/// </summary>
		/// <param name="commandCondition">The command condition</param>
		/// <param name="commandAction">The command to execute</param>
        public void AddCommand (Func<bool> commandCondition, Action<Command> commandAction)
        {
            SimpleCommand command = new SimpleCommand( commandCondition, commandAction );
            AddCommand(command);
        }
		
		/// <summary>
		/// Adds the command.
		/// </summary>
		/// <param name="command">The command to append to the queue list</param>
		public void AddCommand (Command command)
        {
            // Only appends; nothing runs until Start or the completion of the current command.
            m_CommandList.Add(command);
        }

        /// <summary>
        /// Starts the command processing.
        /// </summary>
        public void Start()
		{
            ExecuteNextCommand();
        }
        /// <summary>
        /// Call this function when the 'm_CurrentCommand' is
        /// complete.
        /// </summary>
        /// <param name="success">If set to <c>true</c> success.</param>
        public void CommandCompleted (bool success)
		{
			// Lets callers finish the running command without a reference to it; throws when
			// nothing is running.
			if( m_CurrentCommand == null )
				throw new InvalidOperationException("No command are currently being executed.");
			
			Command_OnCommandCompleted( m_CurrentCommand, success );
        }

        /// <summary>
        /// Clears Command Queue and resets values back to zero...
        /// </summary>
        public void ClearCommand()
        {
			// Only waiting commands are cleared; the running command, if any, is left as it is.
			foreach( Command command in m_CommandList )
			{
				command.OnCommandCompleted -= Command_OnCommandCompleted;
				command.Dispose();
			}
			m_CommandList.Clear();
        }

        /// <summary>
        /// Determines whether this instance is empty.
        /// </summary>
        /// <returns><c>true</c> if this instance is empty; otherwise, <c>false</c>.</returns>
        [Obsolete("Use IsEmpty getter instead")]
        public bool IsNullOrEmpty()
        {
            return m_CommandList == null || m_CommandList.Count == 0;
        }
		
		/// <summary>
		/// Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
		public bool IsEmpty
		{
			get
			{
				return m_CommandList == null || m_CommandList.Count == 0;
			}
		}
    }
}
