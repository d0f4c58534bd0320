// Stand-in for the Unity editor (UnityEditor): the part that runs a component's context-menu
// item, a method marked [ContextMenu("Item")], by its label.
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
    public static class ContextMenuRunner
    {
        public static bool Run(Component target, string item)
        {
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ContextMenu menu = method.GetCustomAttribute<ContextMenu>();
                if (menu != null && menu.menuItem == item)
                {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return true;
                }
            }
            return false;
        }
    }
}
