/*
 * Base for handlers of web page bridge messages. Each instance registers its Stop method for the
 * global VirtualControlEvent.Stop event when constructed, so OnDestroyAbstraction must be called
 * to unregister it. Subclasses override OnReceivedMessage and Stop, and mControl and webView are
 * set from outside.
 */
using COMMON;
using Base.CONTROL;
using BRIREREL.Foundations;

namespace Virtual
{
    /**
     * @des : WebView中通过相应的URL协议来调用客户端相应的功能模块
     */
    public class VirtualMessageAbstraction
    {
        public IControl mControl { get; set; }

        public WebViewObject webView { get; set; }


        public VirtualMessageAbstraction()
        {
            EventMachine.Register(VirtualControlEvent.Stop, Stop);
        }

        public virtual void OnDestroyAbstraction()
        {
            EventMachine.Unregister(VirtualControlEvent.Stop, Stop);
        }

        public virtual void OnReceivedMessage(VirtualWebMessage msg)
        {

        }

        public virtual void Stop(params object[] args)
        {

        }
    }
}
