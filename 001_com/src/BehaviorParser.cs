/*
 * Builds a runnable behavior tree for one actor from template data. LoadBehaviorTree looks up the
 * tree template, fills a new blackboard from its blackboard parameters, then calls CreateBTNodes
 * on the root id. CreateBTNodes picks a factory by the node template's runtime type, and the root,
 * select and sequence factories call back into CreateBTNodes for each child id, so the tree is
 * built depth first. Every node made in one load shares that single blackboard, and each child
 * receives its just-built parent as aParentNode.
 */
using UnityEngine;
using allalor.common.patterns;
using BelmeZa;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;
using com.garrarel.snowstorm.template;

public class BehaviorParser : BelmeZa.MonoSingleton<BehaviorParser> 
{

	public BehaviorParser() : base()
	{

	}
	protected override void Init()
	{

	}

	/// <summary>
	/// The cast throws InvalidCastException if the root template builds a node other than a
	/// BehaviorRoot; if the root id resolves to no handled template type, the result is null.
	/// </summary>
	public BehaviorRoot LoadBehaviorTree(string aBehaviorTreeId, Actor aActor)
	{
		TBehaviorTree behaviorTree = TBehaviorTreeHelper.GetBehaviorTreeById(aBehaviorTreeId);

		// Create all blackboard primary information
		BlackBoardProject blackboard = CreateBlackBoard(behaviorTree, aActor);
		
		// Create Behavior tree node
		return (BehaviorRoot)CreateBTNodes(behaviorTree.rootNode, blackboard, null);
	}

	/// <summary>
	/// Returns null when the id has no template or the template is none of the five handled types,
	/// and the calling factories still pass that null to AddChildNode. The first matching type
	/// check wins.
	/// </summary>
	private BehaviorBase CreateBTNodes(string aNodeTemplateId, BlackBoardProject aBlackBoard, BehaviorBase aParentNode)
	{
		TBehaviorTreeNode nodeTemplate = TBehaviorTreeHelper.GetTemplateNodeById(aNodeTemplateId);
		BehaviorBase node = null;

		if(nodeTemplate != null)
		{
			if(nodeTemplate is TBehaviorTreeRoot)
			{
				// A root template gets no parent even when it is reached as a child.
				node = CreateRoot(nodeTemplate as TBehaviorTreeRoot, aBlackBoard);
			}
			else if(nodeTemplate is TBehaviorTreeCalculator)
			{
				node = CreateCalculator(nodeTemplate as TBehaviorTreeCalculator, aBlackBoard, aParentNode);
			}
			else if(nodeTemplate is TBehaviorTreeActuator)
			{
				node = CreateActuator(nodeTemplate as TBehaviorTreeActuator, aBlackBoard, aParentNode);
			}
			else if(nodeTemplate is TBehaviorTreeSequence)
			{
				node = CreateSequence(nodeTemplate as TBehaviorTreeSequence, aBlackBoard, aParentNode);
			}
			else if(nodeTemplate is TBehaviorTreeSelect)
			{
				node = CreateSelect(nodeTemplate as TBehaviorTreeSelect, aBlackBoard, aParentNode);
			}
		}
		
		return node;
	}

	/// <summary>
	/// Each blackboard parameter is added under its name in list order, after the blackboard is
	/// created around the actor.
	/// </summary>
	private BlackBoardProject CreateBlackBoard(TBehaviorTree aBehaviorTree, Actor aActor)
	{
		BlackBoardProject blackboard = new BlackBoardProject(aActor);
		
		foreach(BehaviorTreeFunctionParam templatePram in aBehaviorTree.blackboard)
		{
			blackboard.Add(templatePram.paramName, templatePram.paramValue);
		}
		
		return blackboard;
	}
	
	private BehaviorBase CreateRoot(TBehaviorTreeRoot aBehaviorTree, BlackBoardProject aBlackBoard)
	{
		BehaviorRoot node = new BehaviorRoot(aBlackBoard, aBehaviorTree.Name);
		
		foreach(string templateId in aBehaviorTree.childNode)
		{
			BehaviorBase behavorChild = CreateBTNodes(templateId, aBlackBoard, node);
			
			node.AddChildNode(behavorChild);
		}
		
		return node;
	}

	private BehaviorBase CreateSelect(TBehaviorTreeSelect aBehaviorTree, BlackBoardProject aBlackBoard, BehaviorBase aParentNode)
	{
		BehaviorSelect node = new BehaviorSelect(aBlackBoard, aParentNode, aBehaviorTree.Name);

		foreach(string templateId in aBehaviorTree.childNode)
		{
			BehaviorBase behavorChild = CreateBTNodes(templateId, aBlackBoard, node);
			
			node.AddChildNode(behavorChild);
		}
		
		return node;
	}
	
	private BehaviorBase CreateSequence(TBehaviorTreeSequence aBehaviorTree, BlackBoardProject aBlackBoard, BehaviorBase aParentNode)
	{
		BehaviorSequence node = new BehaviorSequence(aBlackBoard, aParentNode, aBehaviorTree.Name);
		
		foreach(string templateId in aBehaviorTree.childNode)
		{
			BehaviorBase behavorChild = CreateBTNodes(templateId, aBlackBoard, node);

			node.AddChildNode(behavorChild);
		}
		
		return node;
	}

	private BehaviorBase CreateCalculator(TBehaviorTreeCalculator aBehaviorTree, BlackBoardProject aBlackBoard, BehaviorBase aParentNode)
	{
		BehaviorCalculator node = new BehaviorCalculator(aBlackBoard, aParentNode, aBehaviorTree.Name, aBehaviorTree.function);
		
		// Calculator parameters always pass the raw paramValue, even when a parameter has
		// isTemplate set.
		foreach(BehaviorTreeFunctionParam templatePram in aBehaviorTree.parameters)
		{
			node.AddParam(templatePram.paramName, templatePram.paramValue);
		}
		
		return node;
	}
	
	/// <summary>
	/// Actuator parameters flagged isTemplate are resolved at build time to the cached template
	/// object for templateId; all other parameters pass the raw paramValue.
	/// </summary>
	private BehaviorBase CreateActuator(TBehaviorTreeActuator aBehaviorTree, BlackBoardProject aBlackBoard, BehaviorBase aParentNode)
	{	
		BehaviorActuator node = new BehaviorActuator(aBlackBoard, aParentNode, aBehaviorTree.Name, aBehaviorTree.function);
		
		foreach(BehaviorTreeFunctionParam templatePram in aBehaviorTree.parameters)
		{
			if(templatePram.isTemplate)
			{
				node.AddParam(templatePram.paramName, TemplateManager.Instance.TemplateCache.Get(templatePram.templateId));
			}
			else
			{
				node.AddParam(templatePram.paramName, templatePram.paramValue);
			}
		}
		
		return node;
	}




}
