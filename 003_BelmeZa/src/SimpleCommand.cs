/*
 * Concrete command that only passes its condition and action to Init.
 */
using System;

namespace BelmeZa
{
    public class SimpleCommand : Command
    {
        public SimpleCommand( Func<bool> consumptionCondition, Action<Command> tokenAction )
        {
            Init (consumptionCondition, tokenAction);
        }
    }
}
