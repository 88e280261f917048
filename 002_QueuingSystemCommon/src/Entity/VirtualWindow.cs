/*
 * Models one on-screen window tile made of three VirtualWindowBlock areas for id, business and
 * status, laid out inside a 200×64 block. It also carries the WindowInfo it shows and the time
 * that info was received. Clone copies the whole tile, blocks included, by a JSON round trip.
 */
using System;
using System.Drawing;
using QueuingSystem.Common.Database.Tenant;
using QueuingSystem.Common.Utils;

namespace QueuingSystem.Common.Entity
{
    [Serializable]
    public class VirtualWindow : VirtualWindowBlock
    {
        private int _index;
        private Point _location;
        public DateTime ReceiveTime;
        /// <summary>
        /// Data supplies NAME for the business block when UseBizWindowName is turned on.
        /// </summary>
        public WindowInfo Data;
        private bool _useBizWindowName;

        /// <summary>
        /// 虚拟窗口所显示的窗口Id
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public bool IsFloat {get; set;}

        /// <summary>
        /// 窗口呼叫的时候，显示最新的和优先级最高的信息
        /// </summary>
        public bool IsLatest { get; set; }

        /// <summary>
        /// 窗口呼叫的时候，只显示该等待的呼叫信息
        /// </summary>
        public bool ShowBizOnlyWaiting { get; set; }

        public string Name
        {
            get
            {
                return string.Format("第{0}个窗口" , _index);
            }
        }

            
        public VirtualWindowBlock WindowIdBlock { get; set; }

        public bool UseBizWindowName
        {
            get{
                return _useBizWindowName;
            }
            set {
                _useBizWindowName = value;
                // Only turning the flag on copies Data.NAME, and only if Data is already set;
                // setting Data later, or turning the flag off, leaves the business text as it is.
                // The name is written to ShowText directly, so the Text setter's HasText update
                // does not run.
                if (_useBizWindowName) {
                    if (Data != null) {
                        WindowBusinessBlock.ShowText = Data.NAME;
                    }
                }
            }
        }
        public VirtualWindowBlock WindowBusinessBlock { get; set; }

        public VirtualWindowBlock WindowStatusBlock { get; set; }

        public VirtualWindow()
        {
            this.Size = new Size(200 , 64);
            this.BackColor = Color.Transparent;
            this.FrontColor = Color.White;
            this.ShowText = string.Empty;
            // Layout: the id block is 40×40 at the top left, the business block is 160×40 to its
            // right (40 + 160 = 200), and the status block is 200×24 below both (40 + 24 = 64),
            // together filling the 200×64 tile.
            this.WindowIdBlock = new VirtualWindowBlock(0 , 0 , 40 , 40);
            this.WindowIdBlock.FrontColor = Color.Yellow;
            this.WindowIdBlock.FontSize = 20;

            this.WindowBusinessBlock = new VirtualWindowBlock(40 , 0 , 160 , 40);
            this.WindowBusinessBlock.FrontColor = Color.Red;
            this.WindowBusinessBlock.FontSize = 20;

            this.WindowStatusBlock = new VirtualWindowBlock(0 , 40 , 200 , 24);
            this.WindowStatusBlock.FrontColor = Color.Green;
            this.WindowStatusBlock.FontSize = 12;
            this.Location = new Point(0 , 0);
        }

        /// <summary>
        /// 虚拟窗口的位置
        /// </summary>
        public Point Location
        {
            // This Location hides the one inherited from VirtualWindowBlock and is stored
            // separately in _location. Code that holds the object as a VirtualWindowBlock reads
            // and writes the base value instead.
            get { return _location; }
            set
            {
                _location = value;
            }
        }

        public VirtualWindow Clone()
        {
            // The round trip builds a new object with copied values, so the copy's three blocks
            // are separate objects from this window's blocks.
            string json = JsonUtils.JsonSerializer(this);

            return JsonUtils.JsonDeserialize<VirtualWindow>(json);
        }
    }
}
