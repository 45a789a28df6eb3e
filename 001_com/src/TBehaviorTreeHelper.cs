/*
 * Fetches behavior tree, tree node and tree function templates by id from the TemplateManager's
 * template cache. Trees and nodes use a reference cast on the untyped Get, while functions go
 * through the generic Get overload.
 */
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.ai.behaviortree;

public static class TBehaviorTreeHelper
{
    public static TBehaviorTree GetBehaviorTreeById(string aId)
    {
        return (TBehaviorTree)Singleton<TemplateManager>.Instance.TemplateCache.Get(aId);
    }

    public static TBehaviorTreeNode GetTemplateNodeById(string aNodeTemplateId)
    {
        return (TBehaviorTreeNode)Singleton<TemplateManager>.Instance.TemplateCache.Get(aNodeTemplateId);
    }

    public static TBehaviorTreeFunction GetBehaviorTreeFunctionById(string aFunctionId)
    {
        return Singleton<TemplateManager>.Instance.TemplateCache.Get<TBehaviorTreeFunction>(aFunctionId);
    }
}
