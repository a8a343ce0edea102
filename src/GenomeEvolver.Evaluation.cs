using System;
using System.Reflection;

public partial class GenomeEvolver
{
    /// <summary>
    /// The assemblies handed to the evaluator: the scripts' own and the engine's.
    /// </summary>
    private static readonly Lazy<Assembly[]> EvalAssemblyReferences = new Lazy<Assembly[]>(() => new Assembly[] { typeof(GenomeEvolver).Assembly, typeof(UnityEngine.Object).Assembly });
}
