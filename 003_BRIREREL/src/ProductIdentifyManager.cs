/*
 * Holds the current product category and type, restores them from BRIRERELPlayerPrefs in Awake,
 * and saves them whenever they change. Awake also makes this instance the one defaultManager
 * returns and subscribes to the robot product manager's change event; OnDestroy unsubscribes
 * again. A product reported by the robot replaces the stored one only when it is known and differs
 * from it. Every change goes through ChangeCurrentProductType, which saves first and then raises
 * OnProductChangedAction.
 */
using System;
using BRIREREL.Foundations;
using UnityEngine;

namespace BRIREREL
{
    /// <summary>
    /// The product the app is set up for: the one the connected robot reports, or else the one the user
    /// picked. It is kept across runs.
    /// </summary>
    public class ProductIdentifyManager : MonoBehaviour
    {
        private const string kCategoryKey = "ProductIdentifyCategory";
        private const string kProductTypeKey = "ProductIdentifyProductType";

        private static ProductIdentifyManager mInstance;

        public event Action<BRIRERELProductCategory, BRIRERELProductType> OnProductChangedAction;

        public BRIRERELProductCategory Category { get; private set; }

        public BRIRERELProductType ProductType { get; private set; }

        /// <summary>
        /// Returns null until an instance has run Awake, and again after that instance is
        /// destroyed.
        /// </summary>
        public static ProductIdentifyManager defaultManager()
        {
            return mInstance;
        }

        public void ChangeCurrentProductType(BRIRERELProductCategory category, BRIRERELProductType productType)
        {
            Category = category;
            ProductType = productType;
            BRIRERELPlayerPrefs.SetInt(kCategoryKey, (int)category);
            BRIRERELPlayerPrefs.SetInt(kProductTypeKey, (int)productType);
            BRIRERELPlayerPrefs.Save();
            if (OnProductChangedAction != null)
            {
                OnProductChangedAction(category, productType);
            }
        }

        private void Awake()
        {
            mInstance = this;
            // With nothing saved yet, the Unknown values are used as defaults.
            Category = (BRIRERELProductCategory)BRIRERELPlayerPrefs.GetInt(kCategoryKey, (int)BRIRERELProductCategory.BRIRERELProductCategory_Unknown);
            ProductType = (BRIRERELProductType)BRIRERELPlayerPrefs.GetInt(kProductTypeKey, (int)BRIRERELProductType.BRIREREL_Unknown);
            BRIRERELProductManager.defaultManager().OnProductChanged += OnRobotProductChanged;
        }

        private void OnDestroy()
        {
            BRIRERELProductManager.defaultManager().OnProductChanged -= OnRobotProductChanged;
            // A later instance's Awake may have replaced mInstance, so it is cleared only if it
            // still points here.
            if (mInstance == this)
            {
                mInstance = null;
            }
        }

        /// <summary>
        /// A robot that does not know its product leaves the current choice as it is.
        /// </summary>
        private void OnRobotProductChanged(BRIRERELProductCategory category, BRIRERELProductType productType)
        {
            if (productType == BRIRERELProductType.BRIREREL_Unknown)
            {
                return;
            }
            if (category != Category || productType != ProductType)
            {
                ChangeCurrentProductType(category, productType);
            }
        }
    }
}
