using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using com.garrarel.dinotrux.ai;
using com.garrarel.dinotrux.ai.behaviortree;

/// <summary>
/// Behavior with parameters.
/// Base of the leaf node Actuator or Calculator.
/// </summary>
public class BehaviorBaseWithParam : BehaviorBase
{
    /// <summary>
    /// Binding flags for reflection.
    /// </summary>
    private const BindingFlags FUNCTION_FLAGS = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static;

    /// <summary>
    /// a $ is used to get information from blackboard. Ex:  Param: parameter_one             Value: $currentProp                This means to send the value $parameter_one with the value $current to the function, the value $current will be extracted from the blackboard.
    /// </summary>
    private const string BLACKBOARD_VALUE = "$";

    /// <summary>
    /// The behavior function class.
    /// </summary>
    protected BehaviorFunctionBase m_BehaviorFunctionClass;

    /// <summary>
    /// The function params.
    /// </summary>
    protected List<KeyValuePair<string, object>> m_Params;

    /// <summary>
    /// The function param order.
    /// </summary>
    protected List<string> m_OrderParam;

    /// <summary>
    /// The function to use.
    /// </summary>
    protected string m_FunctionToUse;

    /// <summary>
    /// Base constructor.
    /// </summary>
    /// <param name="a_BlackBoard">Blackboard ref.</param>
    /// <param name="aParentNode">Parent.</param>
    /// <param name="aDisplayName">Node name (for debug).</param>
    /// <param name="aFunctionId">C# class id defined in json bt resource.</param>
    public BehaviorBaseWithParam(BlackBoardProject a_BlackBoard, BehaviorBase aParentNode, string aDisplayName, string aFunctionId)
        : base(a_BlackBoard, aParentNode, aDisplayName)
    {
        // The function id must exist in the bt function table. The parameter order, the class type
        // name and the method name all come from that entry.
        m_Params = new List<KeyValuePair<string, object>>();
        TBehaviorTreeFunction functionInfo = TBehaviorTreeHelper.GetBehaviorTreeFunctionById(aFunctionId);

        m_OrderParam = functionInfo.parameters;

        // location must be a type name that Type.GetType can resolve, and the class needs a
        // constructor that takes a BlackBoardProject.
        Type type = Type.GetType(functionInfo.location);
        m_BehaviorFunctionClass = (BehaviorFunctionBase)Activator.CreateInstance(type, m_BlackBoard);
        m_FunctionToUse = functionInfo.functionName;
    }

    /// <summary>
    /// Dispose this Node.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();

        m_BehaviorFunctionClass = null;
        m_Params.Clear();
        m_Params = null;
        m_OrderParam = null;
        m_FunctionToUse = null;
    }

    /// <summary>
    /// Add a parameter information.
    /// </summary>
    /// <param name="aKey">Parameter name.</param>
    /// <param name="aValue">A value Will need to be cast in function.</param>
    public void AddParam(string aKey, object aValue)
    {
        m_Params.Add(new KeyValuePair<string, object>(aKey, aValue));
    }

    /// <summary>
    /// Invoke the function defined in the json bt resource.
    /// </summary>
    /// <returns>BehaviorBase status.</returns>
    protected EBehaviorStatus InvokeFunction()
    {
        object[] arguments = new object[m_OrderParam.Count];

        // Arguments are placed in the declared parameter order, whatever order AddParam was called
        // in. A declared parameter with no matching key is left null, and for a duplicate key the
        // last added value wins.
        for (int i = 0; i < m_OrderParam.Count; i++)
        {
            foreach (KeyValuePair<string, object> kvp in m_Params)
            {
                if (kvp.Key == m_OrderParam[i])
                {
                    // A string value starting with "$" is read as a blackboard key at invoke time.
                    // GetValue throws if that key is missing.
                    if (kvp.Value is string && ((string)kvp.Value).StartsWith(BLACKBOARD_VALUE))
                    {
                        arguments[i] = m_BlackBoard.GetValue((string)kvp.Value);
                    }
                    else
                    {
                        arguments[i] = kvp.Value;
                    }
                }
            }
        }

        EBehaviorStatus eBehaviorStatus = EBehaviorStatus.FAILURE;
        try
        {
            // Any exception, including a missing method (null unboxed to EBehaviorStatus) or an
            // argument mismatch, is logged and the node reports FAILURE.
            eBehaviorStatus = (EBehaviorStatus)Invoke(m_BehaviorFunctionClass, m_FunctionToUse, arguments);
        }
        catch (Exception)
        {
            Debug.LogError("Exception Node:" + m_DisplayName + " try to Invoke function : " + m_FunctionToUse);
        }

        return eBehaviorStatus;
    }

    /// <summary>
    /// Generic function to invoke a class from reflection.
    /// </summary>
    /// <returns>Generic object, meaning output information that need to be cast.</returns>
    /// <param name="aTargetObject">A Class Where the function to invoke is.</param>
    /// <param name="aMethodToCall">A function name to invoke.</param>
    /// <param name="args">An optional array of parameters infos.</param>
    public static object Invoke(object aTargetObject, string aMethodToCall, params object[] args)
    {
        Type type = aTargetObject.GetType();
        // The lookup takes public, non-public, instance and static methods by name only. An
        // overloaded name makes GetMethod throw an ambiguity exception.
        MethodInfo methodInfo = type.GetMethod(aMethodToCall, FUNCTION_FLAGS);
        if (methodInfo == null)
        {
            return null;
        }

        return methodInfo.Invoke(aTargetObject, args);
    }

    /// <summary>
    /// Execute Actor or Calculator.
    /// Invoke the function on execution.
    /// </summary>
    /// <returns>Behavior node to execute.</returns>
    public override BehaviorBase Execute()
    {
        m_Status = EBehaviorStatus.RUNNING;

        if (m_DelayDebug > 0)
        {
            m_DelayDebug--;
            return null;
        }

        EBehaviorStatus eBehaviorStatus = InvokeFunction();
        m_Status = eBehaviorStatus;
        // A RUNNING leaf returns itself so NeedSystem can keep executing it directly on the next
        // ticks instead of restarting from the root.
        if (m_Status == EBehaviorStatus.RUNNING)
        {
            return this;
        }

        return null;
    }
}
