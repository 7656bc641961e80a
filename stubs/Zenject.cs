// Stand-in for the Zenject dependency injection library (not served): instance bindings, method
// injection and the installer base, as the scripts use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject;

[AttributeUsage(AttributeTargets.Method)]
public class InjectAttribute : Attribute { }

public class DiContainer
{
    readonly Dictionary<Type, object> instances = new();

    public void BindInstance<T>(T instance) { instances[typeof(T)] = instance; }

    /// <summary>Calls each [Inject] method of the target, private ones too, with the bound instances.</summary>
    public void Inject(object target)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.GetCustomAttribute<InjectAttribute>() == null) continue;
                method.Invoke(target, method.GetParameters().Select(p => instances[p.ParameterType]).ToArray());
            }
        }
    }
}

public abstract class MonoInstaller : MonoBehaviour
{
    public DiContainer Container { get; } = new DiContainer();

    public abstract void InstallBindings();
}
