/*
 * Finds activity classes by reflection across several assemblies and filters them by their
 * ActivityVisibilityAttribute into sets of class-name and sequence-name pairs. Two sets are
 * cached: CompletedSequenceActivities holds release-level activities that appear in a sequence,
 * and AllActivities holds alpha, beta and release activities that appear in a sequence or a menu,
 * both built on first read from the English and Spanish types. A type without the visibility
 * attribute fails every filter. The sequence name comes from ActivitySequenceNameAttribute when
 * present and otherwise from the class name, and GetActivityTypeFromName looks a type up by its
 * namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Imagine.Activities;
using Imagine.Activities.ActivityFrameworkTester;
using Imagine.Activities.SuperLaboratorioDeLetras;
using Imagine.Activities.Test_LasLetrasYSusSonidos;
using Imagine.Activities.VocabDash;
using Imagine.Activities.VocabularioDeLecturaPractica;
using Imagine.Framework.ServerCommunication;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Product = Imagine.Interface.Enum.Product;

namespace Imagine.Framework
{
    public static class ActivityNameMap
    {
        /// <summary>
        /// Built on first read and then reused; later changes to the loaded assemblies are not
        /// reflected.
        /// </summary>
        private static HashSet<ActivityNamePair> _completedSequenceActivities;

        public static ICollection<ActivityNamePair> CompletedSequenceActivities
        {
            get
            {
                if (_completedSequenceActivities == null)
                {
                    var activities = GetActivityTypes();
                    activities.AddRange(GetSpanishActivityTypes());
                    _completedSequenceActivities = GetActivityMap(false, false, activities);
                }
                return _completedSequenceActivities;
            }
        }

        private static HashSet<ActivityNamePair> _allActivities;

        public static ICollection<ActivityNamePair> AllActivities
        {
            get
            {
                if (_allActivities == null)
                {
                    var activities = GetActivityTypes();
                    activities.AddRange(GetSpanishActivityTypes());
                    _allActivities = GetActivityMap(true, true, activities);
                }
                return _allActivities;
            }
        }

        /// <summary>
        /// The first flag widens the release filter from final only to alpha, beta or final. The
        /// second flag widens the visibility filter from sequence only to sequence or menu. The
        /// passed list is filtered into a new one and is not modified.
        /// </summary>
        public static HashSet<ActivityNamePair> GetActivityMap(bool includeUnfinishedActivities, bool includeMenuActivities, List<Type> activities)
        {
            var activityList = new HashSet<ActivityNamePair>();

            if (includeUnfinishedActivities)
            {
                if (includeMenuActivities)
                {
                     activities = activities.Where(IsActivityInAlpha).Where(IsActivityInSequenceOrMenu).ToList();
                }
                else
                {
                    activities = activities.Where(IsActivityInAlpha).Where(IsActivityInSequence).ToList();
                }
            }
            else
            {
                if (includeMenuActivities)
                {
                    activities = activities.Where(IsActivityInRelease).Where(IsActivityInSequenceOrMenu).ToList();
                }
                else
                {
                    activities = activities.Where(IsActivityInRelease).Where(IsActivityInSequence).ToList();
                }
            }

            foreach (var activity in activities)
            {
                // ClassName is always the type's short name; SequenceName may differ when the
                // sequence-name attribute is set.
                activityList.Add(new ActivityNamePair() { ClassName = activity.Name, SequenceName = GetSequenceActivityNameFromType(activity) });
            }

            return activityList;
        }

        private static List<Type> GetAllActivityClassesInAssembly(Type typeInTargetAssembly)
        {
            // Scans the whole assembly containing the given type and keeps concrete classes that
            // derive from Activity, directly or indirectly.
            return Assembly.GetAssembly(typeInTargetAssembly).GetTypes().Where(
              t => t.IsSubclassOf(typeof(Activity)) && !t.IsAbstract).ToList();
        }

        /// <summary>
        /// Any product other than the Spanish one gets the English set. The result is recomputed on
        /// each call, not cached.
        /// </summary>
        public static ICollection<ActivityNamePair> GetCompletedActivitiesOfProductMode(Product productMode = Product.licensed_imagine_english)
        {
            switch (productMode)
            {
                case Product.licensed_imagine_espanol:
                    return GetActivityMap(false, false, GetSpanishActivityTypes());

                default:
                    return GetActivityMap(false, false, GetActivityTypes());
            }
        }

        public static List<Type> GetActivityTypes()
        {
            var activityClasses = GetAllActivityClassesInAssembly(typeof(Activity));
            activityClasses.AddRange(GetAllActivityClassesInAssembly(typeof(VocabDash)));

            // The English list is sorted by full type name; the Spanish lists keep reflection
            // order.
            var orderedList = activityClasses.OrderBy(activity => activity.FullName).ToList();

            return orderedList;
        }

        public static List<Type> GetTestActivityTypes()
        {
            return GetAllActivityClassesInAssembly(typeof(ActivityFrameworkTester));
        }

        public static List<Type> GetSpanishActivityTypes()
        {
            var spanishList = GetAllActivityClassesInAssembly(typeof(SuperLaboratorioDeLetras));
            spanishList.AddRange(GetAllActivityClassesInAssembly(typeof(VocabularioDeLecturaPractica)));
            return spanishList;
        }

        public static List<Type> GetSpanishTestActivityTypes()
        {
            return GetAllActivityClassesInAssembly(typeof(Test_LasLetrasYSusSonidos));
        }

        public static List<Type> GetBothActivityAndTestActivityClasses()
        {
            var activityClasses = GetActivityTypes();
            activityClasses.AddRange(GetTestActivityTypes());
            activityClasses.AddRange(GetSpanishActivityTypes());
            activityClasses.AddRange(GetSpanishTestActivityTypes());
            return activityClasses;
        }

        public static Type GetActivityTypeFromName(string activityName)
        {
            foreach (var activity in GetBothActivityAndTestActivityClasses())
            {
                // An activity is identified by its namespace, "Imagine.Activities." plus the name.
                // The first match in list order wins, and null is returned when none matches.
                if (activity.Namespace == "Imagine.Activities." + activityName)
                {
                    return activity;
                }
            }
            return null;
        }

        public static bool IsActivityInRelease(Type activityType)
        {
            if (Attribute.IsDefined(activityType, typeof(ActivityVisibilityAttribute), false))
            {
                var attr = (ActivityVisibilityAttribute)Attribute.GetCustomAttribute(activityType, typeof(ActivityVisibilityAttribute));

                if (attr.ActivityReleaseLevel == ReleaseLevel.FINAL_RELEASE_VERSION)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsActivityInAlpha(Type activityType)
        {
            if (Attribute.IsDefined(activityType, typeof(ActivityVisibilityAttribute), false))
            {
                var attr = (ActivityVisibilityAttribute)Attribute.GetCustomAttribute(activityType, typeof(ActivityVisibilityAttribute));

                // Any of the three levels counts, so the alpha filter is a superset of the release
                // filter.
                if (attr.ActivityReleaseLevel == ReleaseLevel.ALPHA || attr.ActivityReleaseLevel == ReleaseLevel.BETA || attr.ActivityReleaseLevel == ReleaseLevel.FINAL_RELEASE_VERSION)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsActivityInSequenceOrMenu(Type activityType)
        {
            return IsActivityInSequence(activityType) || IsActivityInMenu(activityType);
        }

        public static bool IsActivityInSequence(Type activityType)
        {
            if (Attribute.IsDefined(activityType, typeof(ActivityVisibilityAttribute), false))
            {
                var attr = (ActivityVisibilityAttribute)Attribute.GetCustomAttribute(activityType, typeof(ActivityVisibilityAttribute));

                // Visibility MenuOnly is excluded here and accepted by IsActivityInMenu.
                if (attr.ActivityReleaseVisibility == ReleaseVisibility.MenuAndSequence || attr.ActivityReleaseVisibility == ReleaseVisibility.SequenceOnly)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool IsActivityInMenu(Type activityType)
        {
            if (Attribute.IsDefined(activityType, typeof(ActivityVisibilityAttribute), false))
            {
                var attr = (ActivityVisibilityAttribute)Attribute.GetCustomAttribute(activityType, typeof(ActivityVisibilityAttribute));

                if (attr.ActivityReleaseVisibility == ReleaseVisibility.MenuOnly || attr.ActivityReleaseVisibility == ReleaseVisibility.MenuAndSequence)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static string GetSequenceActivityNameFromType(Type activityType)
        {
            var activityName = activityType.Name;
            
            var sequenceActivityAttribute = GetAttributeForType<ActivitySequenceNameAttribute>(activityType);
            if (sequenceActivityAttribute != null)
            {
                activityName = sequenceActivityAttribute.SequenceActivityName;
            }

            return activityName;
        }

        /// <summary>
        /// Looks up the attribute including inherited ones. When it is absent, the out value is a
        /// one-element array holding the default Product and the method returns false.
        /// </summary>
        public static bool TryGetFeatureIdFromType(Type activityType, out Product[] productFeature)
        {
            var productFeatureAttribute = GetAttributeForType<ProductFeatureAttribute>(activityType, true);

            if (productFeatureAttribute != null)
            {
                productFeature = productFeatureAttribute.ProductFeature;
                return true;
            }

            productFeature = new Product[1];

            return false;
        }

        private static T GetAttributeForType<T>(Type activityType, bool inherit = false)
            where T : Attribute
        {
            // SingleOrDefault returns null when the attribute is absent and throws
            // InvalidOperationException if more than one is applied.
            return (from T attribute in activityType.GetCustomAttributes(typeof(T), inherit)
                    select attribute).SingleOrDefault();
        }
    }
}
