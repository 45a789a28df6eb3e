/*
 * Checks the behavior-tree runtime by loading small trees from JSON templates. LoadTree registers
 * function, leaf, composite, root and tree templates in GameTemplates, then a BehaviorParser on a
 * new GameObject builds the tree named "tree". Each test picks a composite type and a list of
 * leaves, executes the root once, and reads the statuses of the root and of each child through the
 * debug child lists. The blackboard entry $delay, set to 60, is what the "wait" leaf passes as its
 * timeInSeconds.
 */
using System;
using com.garrarel.dinotrux.ai.behaviortree;
using UnityEngine;
using Xunit;

public class BehaviorTreeTests
{
	/// <summary>
	/// Loads a tree whose root holds one composite node of the given type over the given leaves.
	/// Leaves: "fail" (Focus.HasFocusRock, no focus rock on the blackboard), "ok" (Wait.Skip),
	/// "wait" (Wait.WaitSeconds, running), "missing" (a method the class lacks).
	/// </summary>
	private static BehaviorRoot LoadTree(Type aComposite, params string[] aLeaves)
	{
		// The engine is reset before every load, so a test that loads twice starts its second tree
		// on a reset engine.
		StandInEngine.Reset();
		// The composite's childNode array comes from joining the leaf names, so ("fail", "ok")
		// gives ["fail","ok"]. "ok2" uses the calculator template type over the same Skip function
		// as the actuator "ok".
		GameTemplates.Load(
			("f_fail", typeof(TBehaviorTreeFunction), "{\"location\":\"Focus\",\"functionName\":\"HasFocusRock\",\"parameters\":[]}"),
			("f_ok", typeof(TBehaviorTreeFunction), "{\"location\":\"Wait\",\"functionName\":\"Skip\",\"parameters\":[]}"),
			("f_wait", typeof(TBehaviorTreeFunction), "{\"location\":\"Wait\",\"functionName\":\"WaitSeconds\",\"parameters\":[\"timeInSeconds\"]}"),
			("f_missing", typeof(TBehaviorTreeFunction), "{\"location\":\"Wait\",\"functionName\":\"NoSuchFunction\",\"parameters\":[]}"),
			("fail", typeof(TBehaviorTreeActuator), "{\"name\":\"fail\",\"function\":\"f_fail\",\"parameters\":[]}"),
			("ok", typeof(TBehaviorTreeActuator), "{\"name\":\"ok\",\"function\":\"f_ok\",\"parameters\":[]}"),
			("ok2", typeof(TBehaviorTreeCalculator), "{\"name\":\"ok2\",\"function\":\"f_ok\",\"parameters\":[]}"),
			("wait", typeof(TBehaviorTreeActuator), "{\"name\":\"wait\",\"function\":\"f_wait\",\"parameters\":[{\"paramName\":\"timeInSeconds\",\"paramValue\":\"$delay\"}]}"),
			("missing", typeof(TBehaviorTreeActuator), "{\"name\":\"missing\",\"function\":\"f_missing\",\"parameters\":[]}"),
			("composite", aComposite, "{\"name\":\"composite\",\"childNode\":[\"" + string.Join("\",\"", aLeaves) + "\"]}"),
			("root", typeof(TBehaviorTreeRoot), "{\"name\":\"root\",\"childNode\":[\"composite\"]}"),
			("tree", typeof(TBehaviorTree), "{\"rootNode\":\"root\",\"blackboard\":[{\"paramName\":\"$delay\",\"paramValue\":\"60\"}]}"));
		return new GameObject("AI").AddComponent<BehaviorParser>().LoadBehaviorTree("tree", null);
	}

	private static BehaviorBaseWithChild Composite(BehaviorRoot aRoot)
	{
		// The root has one child, the composite, at index 0.
		return (BehaviorBaseWithChild)aRoot.ListChildDebug[0];
	}

	[Fact]
	public void SelectorStopsAtTheFirstSuccess()
	{
		BehaviorRoot root = LoadTree(typeof(TBehaviorTreeSelect), "fail", "ok", "wait");
		BehaviorBaseWithChild select = Composite(root);
		Assert.IsType<BehaviorSelect>(select);
		Assert.Equal(new[] { "fail", "ok", "wait" }, select.ListChildDebug.ConvertAll(n => n.DisplayName));

		// Execute returns null here because no leaf is left running once the selector ends on a
		// success.
		Assert.Null(root.Execute());

		Assert.Equal(EBehaviorStatus.SUCCESS, root.Status);
		// The selector stops after "ok" succeeds, so "wait" stays READY and never starts.
		Assert.Equal(new[] { EBehaviorStatus.FAILURE, EBehaviorStatus.SUCCESS, EBehaviorStatus.READY }, select.ListChildDebug.ConvertAll(n => n.Status));
	}

	[Fact]
	public void SequenceStopsAtTheFirstFailure()
	{
		BehaviorRoot root = LoadTree(typeof(TBehaviorTreeSequence), "ok2", "fail", "ok");
		BehaviorBaseWithChild sequence = Composite(root);

		root.Execute();

		Assert.Equal(EBehaviorStatus.FAILURE, root.Status);
		// "ok2" succeeds and "fail" fails, which ends the sequence and leaves "ok" READY.
		Assert.Equal(new[] { EBehaviorStatus.SUCCESS, EBehaviorStatus.FAILURE, EBehaviorStatus.READY }, sequence.ListChildDebug.ConvertAll(n => n.Status));
		// ResetStatus must reach the grandchildren as well and return the failed leaf to READY.
		root.ResetStatus();
		Assert.Equal(EBehaviorStatus.READY, sequence.ListChildDebug[1].Status);
	}

	[Fact]
	public void RunningLeafIsHandedBackAndAMissingFunctionFails()
	{
		BehaviorRoot root = LoadTree(typeof(TBehaviorTreeSequence), "ok", "wait");
		// "ok" succeeds and the sequence moves on to "wait", whose 60-second wait keeps it
		// running, so Execute hands back that leaf.
		BehaviorBase running = root.Execute();
		Assert.Same(Composite(root).ListChildDebug[1], running);
		Assert.Equal(EBehaviorStatus.RUNNING, root.Status);
		// The waiting leaf leaves a WAITING entry on the blackboard.
		Assert.True(root.CurrentBlackBoard.ContainsKey(EBlackboardInformation.WAITING));

		// A leaf whose function names a method that Wait lacks must end as FAILURE and must not
		// throw.
		root = LoadTree(typeof(TBehaviorTreeSelect), "missing");
		root.Execute();
		Assert.Equal(EBehaviorStatus.FAILURE, Composite(root).ListChildDebug[0].Status);
	}
}
