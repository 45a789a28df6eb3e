/*
 * Tests CommandQueue, which runs its commands one at a time and starts the next only when the
 * current one calls CommandCompleted. A command whose condition returns false is skipped. The
 * first failure drops the rest and reports false through OnCommandQueueCompleted.
 */
using System.Collections.Generic;
using BelmeZa;
using Xunit;

public class CommandQueueTests
{
	[Fact]
	public void CommandsRunInOrderEachAfterThePreviousCompletes()
	{
		var ran = new List<string>();
		bool? queueResult = null;
		var queue = new CommandQueue();
		queue.OnCommandQueueCompleted += aSuccess => queueResult = aSuccess;
		queue.AddCommand(aCommand => ran.Add("load"));
		queue.AddCommand(aCommand => { ran.Add("show"); aCommand.CommandCompleted(true); });
		queue.AddCommand(() => false, aCommand => ran.Add("skipped"));
		queue.AddCommand(aCommand => { ran.Add("save"); aCommand.CommandCompleted(true); });

		queue.Start();
		Assert.Equal(new[] { "load" }, ran);
		Assert.Null(queueResult);

		// Completing the queue itself finishes the pending "load" command from outside, as an
		// asynchronous command would; "show" and "save" then complete at once and "skipped" never
		// runs.
		queue.CommandCompleted(true);
		Assert.Equal(new[] { "load", "show", "save" }, ran);
		Assert.True(queueResult);
		Assert.True(queue.IsEmpty);
	}

	[Fact]
	public void AFailedCommandDropsTheRestAndFailsTheQueue()
	{
		var ran = new List<string>();
		bool? queueResult = null;
		var queue = new CommandQueue();
		queue.OnCommandQueueCompleted += aSuccess => queueResult = aSuccess;
		queue.AddCommand(aCommand => { ran.Add("first"); aCommand.CommandCompleted(false); });
		queue.AddCommand(aCommand => ran.Add("second"));

		queue.Start();
		Assert.Equal(new[] { "first" }, ran);
		Assert.False(queueResult);
		Assert.True(queue.IsEmpty);
	}
}
