using System.Collections;

namespace GalsaVo
{
    /// <summary>
    /// The DWL2PageLine class.
    /// </summary>
    public class DWL2PageLine
    {
        /// <summary>
        /// The _IP_ADDRESS
        /// </summary>
        string _IP_ADDRESS;
        /// <summary>
        /// The _CH
        /// </summary>
        TypeOfChannel _CH;
        /// <summary>
        /// The _Scale
        /// </summary>
        byte  _Scale;
        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2PageLine"/> class.
        /// </summary>
        /// <param name="strIpAddress">The STR ip address.</param>
        /// <param name="eChannel">The e channel.</param>
        /// <param name="scale">The scale.</param>
        public DWL2PageLine(string strIpAddress, TypeOfChannel eChannel, byte scale)
        {
            _IP_ADDRESS = strIpAddress;
            _CH = eChannel;
            _Scale = scale;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2PageLine"/> class.
        /// </summary>
        public DWL2PageLine()
        {
            // The default is an empty string rather than null, so string members can be called on
            // a default-built line.
            _IP_ADDRESS = "";
            // CH_Unspecified marks a line that has not been bound to a channel yet.
            _CH = TypeOfChannel.CH_Unspecified;
            _Scale = 0;
        }

        /// <summary>
        /// Gets or sets the IP_ADDRESS.
        /// </summary>
        public string IP_ADDRESS
        {
            get 
            {
                return _IP_ADDRESS; 
            }

            set 
            {
                _IP_ADDRESS = value; 
            }
        }

        /// <summary>
        /// Gets or sets the CH.
        /// </summary>
        public TypeOfChannel CH
        {
            get 
            { 
                return _CH; 
            }

            set 
            {
                _CH = value; 
            }
        }
        /// <summary>
        /// Gets or sets the Scale.
        /// </summary>
        public byte Scale
        {
            get
            {
                return _Scale;
            }

            set
            {
                _Scale = value;
            }
        }
    }

    /// <summary>
    /// The DWL2Page class.
    /// </summary>
    public class DWL2Page
    {
        /// <summary>
        /// The _listLine
        /// </summary>
        ArrayList _listLine;
        /// <summary>
        /// The _PageName
        /// </summary>
        string _PageName;
        /// <summary>
        /// The _ScaleConfiguration
        /// </summary>
        byte   _ScaleConfiguration;
        /// <summary>
        /// The _Scale
        /// </summary>
        byte _Scale;

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2Page"/> class.
        /// </summary>
        public DWL2Page()
        {
            // The list is created here, so CountLine is 0 on a new page and AddLine works right
            // away.
            _listLine = new ArrayList();
            _PageName = "";
            _ScaleConfiguration = 0;
            _Scale = 0;
        }

        /// <summary>
        /// Gets the count line.
        /// </summary>
        /// <value>The count line.</value>
        public int CountLine
        {
            get
            {
                return _listLine.Count;
            }
        }

        /// <summary>
        /// Gets or sets the name of the page.
        /// </summary>
        /// <value>The name of the page.</value>
        public string PageName
        {
            get
            {
                return _PageName;
            }

            set
            {
                _PageName = value;
            }
        }

        /// <summary>
        /// Gets or sets the scale configuration.
        /// </summary>
        /// <value>The scale configuration.</value>
        public byte ScaleConfiguration
        {
            get 
            { 
                return _ScaleConfiguration; 
            }

            set 
            {
                _ScaleConfiguration = value; 
            }
        }

        /// <summary>
        /// Gets or sets the scale.
        /// </summary>
        /// <value>The scale.</value>
        public byte Scale
        {
            get 
            { 
                return _Scale; 
            }

            set 
            {
                _Scale = value; 
            }
        }

        /// <summary>
        /// Gets at line.
        /// </summary>
        /// <param name="nIndex">Index of the n.</param>
        /// <returns>DWL2PageLine.</returns>
        public DWL2PageLine GetAtLine(int nIndex)
        {
            // The cast throws InvalidCastException for a non-DWL2PageLine element. An index
            // outside 0 to CountLine-1 throws ArgumentOutOfRangeException.
            return (DWL2PageLine)_listLine[nIndex];
        }

        /// <summary>
        /// Adds the line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool AddLine(DWL2PageLine line)
        {
            // Lines are kept in insertion order, and duplicates are not rejected.
            _listLine.Add(line);

            return true;
        }
    }

    /// <summary>
    /// The DWL2Label class.
    /// </summary>
    public class DWL2Label
    {
        /// <summary>
        /// The _IP_ADDRESS
        /// </summary>
        string _IP_ADDRESS;
        /// <summary>
        /// The _CH
        /// </summary>
        TypeOfChannel _CH;
        /// <summary>
        /// The _LABEL_NAME
        /// </summary>
        string _LABEL_NAME;

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2Label"/> class.
        /// </summary>
        /// <param name="strIpAddress">The STR ip address.</param>
        /// <param name="eChannel">The e channel.</param>
        /// <param name="strLabelName">Name of the STR label.</param>
        public DWL2Label(string strIpAddress, TypeOfChannel eChannel, string strLabelName)
        {
            _IP_ADDRESS = strIpAddress;
            _CH = eChannel;
            _LABEL_NAME = strLabelName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2Label"/> class.
        /// </summary>
        public DWL2Label()
        {
            // Empty strings rather than null, matching the DWL2PageLine defaults.
            _IP_ADDRESS = "";
            _CH = TypeOfChannel.CH_Unspecified;
            _LABEL_NAME = "";
        }

        /// <summary>
        /// Gets or sets the IP_ADDRESS.
        /// </summary>
        public string IP_ADDRESS
        {
            get 
            { 
                return _IP_ADDRESS; 
            }

            set 
            {
                _IP_ADDRESS = value; 
            }
        }

        /// <summary>
        /// Gets or sets the CH.
        /// </summary>
        public TypeOfChannel CH
        {
            get 
            {
                return _CH; 
            }

            set 
            {
                _CH = value; 
            }
        }

        /// <summary>
        /// Gets or sets the name of the LABEL_.
        /// </summary>
        public string LABEL_NAME
        {
            get 
            { 
                return _LABEL_NAME; 
            }

            set 
            {
                _LABEL_NAME = value; 
            }
        }
    }

    /// <summary>
    /// The DWL2Custom class.
    /// </summary>
    public class DWL2Custom : SDWRCustom
    {
        /// <summary>
        /// The _CustomName
        /// </summary>
        string _CustomName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2Custom"/> class.
        /// </summary>
        /// <param name="bCustomFlag">if set to <c>true</c> [b custom flag].</param>
        /// <param name="strCustomName">Name of the STR custom.</param>
        /// <param name="eLocation">The e location.</param>
        /// <param name="eDestination">The e destination.</param>
        /// <param name="nCustomType">Type of the n custom.</param>
        public DWL2Custom(bool bCustomFlag, string strCustomName, TypeOfLocation eLocation, TypeOfDestination eDestination, int nCustomType) :
            base(bCustomFlag, eLocation, eDestination, nCustomType)
        {
            // Only the name is held here. The flag, location, destination and type are passed to
            // the base class.
            _CustomName = strCustomName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DWL2Custom"/> class.
        /// </summary>
        public DWL2Custom()
        {
            // The parameterless SDWRCustom constructor runs first and sets the inherited fields.
            _CustomName = "";

        }

        /// <summary>
        /// Gets or sets the name of the custom.
        /// </summary>
        /// <value>The name of the custom.</value>
        public string CustomName
        {
            get
            {
                return _CustomName;
            }

            set
            {
                _CustomName = value;
            }
        }
    }
}
