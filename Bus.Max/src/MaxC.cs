/*
 * Holds one process-wide IMax instance that is assigned once through SetMaxObjectInstance and is
 * read afterwards through MaxObject.
 */
using System;

namespace Bus.Max {
    /// <summary>
    /// 主工作容器统一接口实现类，用于向各开发小组提供标准的管理接口，实现协作。
    /// </summary>
    public static class MaxC {
        private static IMax _max;

        /// <summary>
        /// 获取或设置主工作容器的对象实例
        /// 同一时间只可以有一个实例，热启动后可由小组自己实现实例，然后调用SetMaxObjectInstance方法，为静态属性赋值。
        /// 所有开发小组开发的主工作容器，必须实现IMax接口。
        /// </summary>
        public static IMax MaxObject {
            get { return _max; }
            private set { _max = value; }
        }

        /// <summary>
        /// 初始化主工作区实例对象.
        /// 此方法应该在工作区初始化是调用。如果已经赋值，将会抛出异常。
        /// </summary>
        /// <param name="m">主工作容器接口对象</param>
        public static void SetMaxObjectInstance(IMax m) {
            // A second call throws even if it passes the same instance, but a null argument leaves
            // the slot empty, so a later call can still assign it.
            if (MaxObject != null)
                throw new InvalidOperationException("主工作容器已经被设置了实例。");

            MaxObject = m;
        }
    }
}
