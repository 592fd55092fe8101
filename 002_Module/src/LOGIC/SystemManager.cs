/*
 * Owns the running module systems in one list that keeps their start order. StartSystem creates an
 * instance, adds it to the list and calls start. StopSystem removes it and calls stop. LogicRoot
 * calls CustomUpdate each frame to update them in list order. At most one system of a given exact
 * type may run at a time, and both start and stop throw when that rule is broken.
 */
using Base.TOOL;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LOGIC
{
    public class SystemManager : U3DSingleton<SystemManager>
    {
        /// <summary>
        /// Throws ArgumentException if a system of exactly type T is already running; otherwise
        /// creates T with its parameterless constructor, adds it to the list, then calls start.
        /// </summary>
        public static ISystem StartSystem<T>() where T : class, ISystem, new()//用类型做参数,T为所有类型的公用类型：此处本质为创建对象
        {
            ISystem system = FindSystem<T>();//确认对应模块是否已经打开
            if (system != null) throw (new System.ArgumentException("StartSystem Exception : [" + typeof(T) + "] have exist!"));
            Debug.Log("StartSystem : [" + typeof(T) + "] !");
            system = Activator.CreateInstance<T>(); //创建的对象被添加到系统模块的队列中
            U3DSingleton<SystemManager>.Instance.mSystemList.Add(system);
            system.start();
            return system;
        }

        /// <summary>
        /// Same as the generic version for a runtime type, which must implement ISystem and have a
        /// public parameterless constructor.
        /// </summary>
        public static ISystem StartSystem(Type systemType)
        {
            if (FindSystem(systemType) != null) throw (new System.ArgumentException("StartSystem Exception : [" + systemType + "] have exist!"));
            Debug.Log("StartSystem : [" + systemType + "] !");
            ISystem system = (ISystem)Activator.CreateInstance(systemType);
            U3DSingleton<SystemManager>.Instance.mSystemList.Add(system);
            system.start();
            return system;
        }

        /// <summary>
        /// Throws ArgumentException if no system of exactly type T is running; the system is
        /// removed from the list before stop is called.
        /// </summary>
        public static void StopSystem<T>() where T : class, ISystem
        {
            ISystem system = FindSystem<T>();
            if (system == null) throw (new System.ArgumentException("StopSystem Exception : [" + typeof(T) + "] 未创建！"));
            Debug.Log("StopSystem : [" + typeof(T) + "] !");

            U3DSingleton<SystemManager>.Instance.mSystemList.Remove(system);
            system.stop();
        }

        public static void StopSystem(Type systemType)
        {
            ISystem system = FindSystem(systemType);
            if (system == null) throw (new System.ArgumentException("StartSystem Exception : [" + systemType + "] not exist!"));
            Debug.Log("StopSystem : [" + systemType + "] !");

            U3DSingleton<SystemManager>.Instance.mSystemList.Remove(system);
            system.stop();
        }

        /// <summary>
        /// Count is read on every pass, so a system added to the list during this loop is also
        /// updated in the same frame.
        /// </summary>
        public static void CustomUpdate()
        {
            for (int index = 0; index < U3DSingleton<SystemManager>.Instance.mSystemList.Count; index++)
            {
                U3DSingleton<SystemManager>.Instance.mSystemList[index].update();
            }
        }

        /// <summary>
        /// Matches on the exact runtime type only, so a subclass of T is not found; returns null
        /// when no match exists.
        /// </summary>
        protected static ISystem FindSystem<T>() where T : class, ISystem
        {
            for (int index = 0; index < U3DSingleton<SystemManager>.Instance.mSystemList.Count; index++)
            {
                if (U3DSingleton<SystemManager>.Instance.mSystemList[index].GetType() == typeof(T)) return U3DSingleton<SystemManager>.Instance.mSystemList[index];
            }
            return null;
        }

        protected static ISystem FindSystem(Type systemType)
        {
            for (int index = 0; index < U3DSingleton<SystemManager>.Instance.mSystemList.Count; index++)
            {
                if (U3DSingleton<SystemManager>.Instance.mSystemList[index].GetType() == systemType) return U3DSingleton<SystemManager>.Instance.mSystemList[index];
            }
            return null;
        }

        /// <summary>
        /// Holds the running systems in start order, which is also their update order.
        /// </summary>
        protected List<ISystem> mSystemList = new List<ISystem>();
    }
}
