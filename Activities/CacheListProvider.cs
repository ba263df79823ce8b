/*
 * Builds the lists of media set names the client should cache. Every list starts from the fixed
 * global set and adds the activity class names that ActivityNameMap gives for one product, either
 * the English or the Spanish activity types. GetMediaSets uses the product feature configured at
 * construction, while GetSpanishAndEnglishMediaSets merges the lists for both products. Duplicates
 * are removed through hash sets, so the order of the returned names is not specified.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Framework.ServerCommunication;
using Imagine.Framework;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;


namespace Imagine.Activities
{
    public class CacheListProvider : ICacheListProvider
    {
        /// <summary>
        /// Seeds every list built by GetMediaSetByProductFeature, so each result of this class
        /// holds all of these names whatever the product.
        /// </summary>
        public static readonly List<string> GlobalAndNonMenuMediaSets = new List<string>
        {
            "MediaSetBooster",
            "ActivityMenu",
            "MediaSetGlobal",
            "SpanishActivityMenu",
            "RewardScreen",
            "Books_Global",
            "Books_FindAWord",
            "Books_FrontPage",
            "Books_Glossary",
            "Books_ListenToAStory",
            "Books_PassageAudio",
            "Books_ReadOnYourOwn",
            "Books_Record",
			"PreAndPlacementTest",
			"HowToReadAStory",
            "CongratulationsScreen",
            "MonitorYourProgress",
            "SetTheStageScenes",
            "EndOfProduct",
            "UnityReviewMenu",
            "ClozePassage",
			"SpanishUnityReviewMenu",
            "DiscoverSimilarSounds",
            "MeetNewSounds",
	        "Component_DragToOrder",
            "Component_MultipleChoice",
            "Component_ProgressTimer",
            "Component_ResizableBox",
            "Component_SelectableTable",
            "Component_SpanishRewardScreen"
        };

        /// <summary>
        /// Read on each GetMediaSets call rather than at construction, so a change in its
        /// ProductFeature between calls changes the result.
        /// </summary>
        private readonly Imagine.Interface.Framework.IProductFeatureInfo _productFeatureInfo;

        public CacheListProvider(Imagine.Interface.Framework.IProductFeatureInfo productFeatureInfo)
        {
            _productFeatureInfo = productFeatureInfo;
        }

        public IList<string> GetMediaSets()
        {
            return GetMediaSetByProductFeature(_productFeatureInfo.ProductFeature);
        }

        public IList<string> GetSpanishAndEnglishMediaSets()
        {
            // A set is used so names shared by both products, including all of the global names,
            // appear only once in the merged list.
            var mediaSets = new HashSet<string>();
            AddMediaForProduct(Product.English, mediaSets);
            AddMediaForProduct(Product.Spanish, mediaSets);
            return mediaSets.ToList();
        }

        private void AddMediaForProduct(Product product, HashSet<string> mediaSets)
        {
            var updates = GetMediaSetByProductFeature(product);
            foreach (var update in updates)
            {
                mediaSets.Add(update);
            }
        }

        /// <summary>
        /// Any product value other than English falls through to the Spanish activity types.
        /// </summary>
        private List<string> GetMediaSetByProductFeature(Product product)
        {
            // Copying into a new set leaves the static list unchanged and drops any activity name
            // that repeats a global name.
            var mediaSetsToUpdate = new HashSet<string>(GlobalAndNonMenuMediaSets);
            var mediaSetsForProduct = (product == Product.English ? 
                                        ActivityNameMap.GetActivityMap(false, true, ActivityNameMap.GetActivityTypes()).Select(x => x.ClassName).ToList() : 
                                        ActivityNameMap.GetActivityMap(false, true, ActivityNameMap.GetSpanishActivityTypes()).Select(x => x.ClassName).ToList());
            foreach (var mediaSet in mediaSetsForProduct)
            {
                mediaSetsToUpdate.Add(mediaSet);
            }
            return mediaSetsToUpdate.ToList();
        }
    }
}
