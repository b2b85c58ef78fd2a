namespace TrafficAnalyser.Helpers
{
    /// <summary>
    ///   What column values are.
    /// </summary>
    public class Column
    {
        #region Constructors and Destructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="Column" /> class.
        /// </summary>
        /// <param name="header">The column header.</param>
        /// <param name="isRequired">If this is a required column.</param>
        /// <param name="type">The type of the column.</param>
        /// <param name="needsValueValidation">If the column needs a validation converter.</param>
        /// <param name="nodeInfo">If the column is NODE, the NODE info.</param>
        public Column(string header, bool isRequired, Column.ColumnTypes type, bool needsValueValidation = false, NodeInfo nodeInfo = null)
        {
            this.Header = header;
            this.IsRequired = isRequired;
            this.ColumnType = type;
            // NodeInfo is set only for Node columns; it stays null for Info columns.
            this.NodeInfo = nodeInfo;
            this.NeedsValueValidation = needsValueValidation;
        }

        /// <summary>
        ///   The types of columns supported.
        /// </summary>
        public enum ColumnTypes : int
        {
            /// <summary>
            /// Info columns hold per-row details, and Node columns each stand for one NodeInfo.
            /// </summary>
            Info = 0,
            Node,
            Chart
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Gets or sets the column type.
        /// </summary>
        /// <value>The type of the column.</value>
        public ColumnTypes ColumnType
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the column header.
        /// </summary>
        public string Header
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets a value indicating whether this column is required or not.
        /// </summary>
        public bool IsRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Column" />
        /// needs value validation converter.
        /// </summary>
        /// <value><c>true</c> if value validation is needed otherwise, <c>false</c>.</value>
        public bool NeedsValueValidation
        {
            get;
            set;
        }

        /// <summary>
        ///   Gets or sets the node info.
        /// </summary>
        /// <value>The node info.</value>
        public NodeInfo NodeInfo
        {
            get;
            set;
        }
        #endregion
    }
}
