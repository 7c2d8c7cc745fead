/*
 * Supplies a key-based de-duplication extension and a lazily built set of the assembly's embedded
 * resource names, used to test whether a pack-style resource path exists. Resources reads the
 * resource set named "<assembly name>.g" once, on first access, and keeps its keys in a static
 * set. ResourceExists strips the path down to its part after ";component/", lowercases it and
 * looks it up in that set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using Profile;

namespace Profile.Controls
{
    static public class ExtensionMethods
    {
        private static HashSet<String> _resources;

        #region DistinctBy

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(
            this IEnumerable<TSource> source, Func<TSource, TKey> keySelector,
            IEqualityComparer<TKey> comparer)
        {
            // Built with the caller's comparer; HashSet falls back to the default equality
            // comparer when it is null. Nothing runs until the result is enumerated.
            var knownKeys = new HashSet<TKey>(comparer);
            foreach (var element in source)
            {
                // Add returns false for a key already seen, so only the first element for each key
                // is yielded, in source order.
                if (knownKeys.Add(keySelector(element)))
                    yield return element;
            }
        }

        #endregion DistinctBy

        public static HashSet<String> Resources
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The set is built only on the first call. If reading fails, the empty or partly
                // filled set stays cached and is returned from then on.
                if (_resources == null)
                {
                    _resources = new HashSet<string>();
                    Assembly codeBase = Assembly.GetExecutingAssembly();
                    String resourceName = codeBase.GetName().Name + ".g";
                    ResourceManager resourceManager = new ResourceManager(resourceName, codeBase);
                    try
                    {
                        // With both flags true, a missing culture-specific set is loaded and the
                        // parent cultures are tried.
                        ResourceSet resourceSet = resourceManager.GetResourceSet(Thread.CurrentThread.CurrentCulture, true, true);
                        foreach (System.Collections.DictionaryEntry resource in resourceSet)
                        {
                            // Keys are stored as they come from the resource set (lowercased
                            // paths such as "resources/icons/noextension.ico").
                            _resources.Add(resource.Key as String);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        resourceManager.ReleaseAllResources();
                    }
                }
                return _resources;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ResourceExists(string resourcePath)
        {
            // Stored keys are relative to the assembly, without the pack prefix
            // "/Profile;component/", and keep forward slashes.
            int component = resourcePath.IndexOf(";component/", StringComparison.OrdinalIgnoreCase);
            // Example: "/Profile;component/Resources/Icons/a.ico" becomes "Resources/Icons/a.ico",
            // then "resources/icons/a.ico". A path without ";component/", such as "/x/y.png", only
            // loses its leading slashes and becomes "x/y.png".
            resourcePath = resourcePath.Substring(component < 0 ? 0 : component + ";component/".Length).TrimStart('/');
            return Resources.Contains(resourcePath.ToLower());
        }
    }
}
