using BRIREREL.Foundations;
using System;
using System.Collections.Generic;
using BRIREREL;

namespace BRIREREL
{
    /// <summary>
    /// Usage:
    /// //响应产品变化事件 Response to the event of product changes
    /// BRIRERELProductManager.defaultManager().OnProductChanged += (product) => {};
    /// 
    /// //响应组件变化事件 Respond to component change event
    /// BRIRERELProductManager.defaultManager().OnComponentsChanged += (components) => {};
    /// </summary>

    public class BRIRERELProductManager
    {
        #region Helpers
        //产品类型 Product type
        BRIRERELProductParamValue mProductParamValue = new BRIRERELProductParamValue(BRIRERELProductCategory.BRIRERELProductCategory_Unknown, BRIRERELProductType.BRIREREL_Unknown);

        //产品状态 Product status
        private List<BRIRERELRobotDeviceType> mComponentList = new List<BRIRERELRobotDeviceType>();
        #endregion

        #region Events

        /// <summary>
        /// 产品已经改变 product has changed
        /// 参数：BRIRERELProductCategory产品类型，BRIRERELProductType产品型号
        /// Parameter: BRIRERELProductCategory complete product class type, BRIRERELProductType complete product number
        /// </summary>
        public event Action<BRIRERELProductCategory, BRIRERELProductType> OnProductChanged;

        /// <summary>
        /// 产品组建已经改变 Product modeling has changed
        /// 参数：BRIRERELRobotDeviceType组件列表. Parameters: BRIRERELRobotDeviceType component module
        /// </summary>
        public event Action<List<BRIRERELRobotDeviceType>> OnComponentsChanged;

        //产品类型 Product type
        //获取产品的大类 Get product's general class
        public BRIRERELProductCategory Category { get { return mProductParamValue.productCategory; } }
        //获取产品的型号 Get product model
        public BRIRERELProductType Type { get { return mProductParamValue.productType; } }
        //获取产品的的组件列表 Get component list of product
        public List<BRIRERELRobotDeviceType> Components { get { return mComponentList; } }
        #endregion

        #region Public Method

        /// <summary>
        /// Get product manager instance.
        /// </summary>
        /// <returns></returns>
        public static BRIRERELProductManager defaultManager()
        {
            return s_defaultManager;
        }
        /// <summary>
        /// Created once at type initialisation; Start must still be called before any product or
        /// component change is received.
        /// </summary>
        private static BRIRERELProductManager s_defaultManager = new BRIRERELProductManager();

        /// <summary>
        /// Call start after you created the product manager instance to begin listening the product change.
        /// 
        /// 调用开始功能方法以确保开始监听产品改变
        /// </summary>
        public void Start()
        {
            // Calling Start more than once registers the same listeners again with this object as
            // owner.
            StartListen();
        }

        /// <summary>
        /// 用于判定某个产品组件是否已经准备好
        /// Used to determine whether a product component is ready
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool HasComponent(BRIRERELRobotDeviceType type)
        {
            // True only when the type is in the most recent list received from the
            // Product_AvailableComponentList listener.
            if (mComponentList.Contains(type))
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        #endregion

        #region Private Method

        private void StartListen()
        {
            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELProductType, this, (result) =>
            {
                if (result.Succeeded)
                {
                    // The whole param value is replaced; if the cast yields null, the Invoke on
                    // the next line throws before listeners are told.
                    mProductParamValue = result.Value as BRIRERELProductParamValue;
                    OnProductChanged?.Invoke(mProductParamValue.productCategory, mProductParamValue.productType);
                }
            });

            BRIRERELServiceManager.Instance.Command.StartListeningOnKey(BRIRERELKeys.BRIRERELRobomasterSystemEquipments, this, (result) =>
            {
                if (result.Succeeded)
                {
                    // A new list is built and swapped in rather than clearing the old one, so a
                    // list already handed out through Components or the event keeps its old
                    // contents.
                    List<BRIRERELRobotDeviceType> componentList = new List<BRIRERELRobotDeviceType>();
                    BRIRERELListParamValue componentListParam = result.Value as BRIRERELListParamValue;
                    for (int i = 0; i < componentListParam.list.Count; i++)
                    {
                        // Each raw list entry is cast straight to BRIRERELRobotDeviceType without
                        // a range check.
                        componentList.Add((BRIRERELRobotDeviceType)componentListParam.list[i]);
                    }
                    mComponentList = componentList;
                    OnComponentsChanged?.Invoke(mComponentList);
                }
            });
        }
        #endregion
    }
}
