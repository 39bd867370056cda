using System.Windows.Forms;

namespace Bus.Max {
    /// <summary>
    /// 主工作容器的统一接口，用于实例初始化BusAPI中的静态属性。
    /// <remarks>1）BusAPI添加了一个静态类MaxC，专门来管理此接口实例。
    /// 2）初始化主工作容器类后，调用MaxC.SetMaxObjectInstance方法即可完成实例赋值。
    /// </remarks>
    /// </summary>
    public interface IMax {
         /// <summary>
         /// 获取或设置主工作区域.一般用作切换主工作区显示区域用。
         /// </summary>
        IMaxChild MainArea { get; set; }

        /// <summary>
        /// 获取或设置主工作容器的右侧工作区域，一般用来显示任务菜单和属性等。
        /// </summary>
        Control RightArea { get; set; }
    }

    /// <summary>
    /// 主工作容器内主工作区用户控件统一实现接口.热启动后动态加载到主工作区的用户控件需要实现此接口
    /// </summary>
    public interface IMaxChild {
        /// <summary>
        /// 工作区对应的右侧区域控件。此属性用于工作区激活时，主程序调用显示相应的任务菜单、属性栏等。
        /// </summary>
        Control RightArea { get; }
    }
}
