using System;
using PX.Data;

namespace Alvinix.LB
{
    //Class containing sub types for QUAVEROSchemaFields_DateFormat
    public abstract class QUAVEROSchemaFields_DateFormat : IBqlField
    {
        /// <summary>
        /// Feeds the date format dropdown from the CWLBIDs lists, so stored values are the .NET
        /// patterns and labels come from the messages.
        /// </summary>
        public class QUAVEROListAttribute : PXStringListAttribute
        {
            /// <summary>
            /// Creates a shared instance of <see cref="QUAVEROSchemaFields_DateFormat.QUAVEROListAttribute">QUAVEROListAttribute</see>.
            /// </summary>
            public QUAVEROListAttribute()
                : base(new CWLBIDs.QUAVERODateFormat().ID_LIST, new CWLBIDs.QUAVERODateFormat().TX_LIST)
            {
            }
        }

        /// <exclude />
        public class QUAVERODateFormat00 : PX.Data.BQL.BqlString.Constant<QUAVERODateFormat00>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="string" />
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant" /> constructor of the base class.
            /// </summary>
            public QUAVERODateFormat00()
                : base("<default>")
            {
            }
        }
        /// <exclude />
        public class QUAVERODateFormat01 : PX.Data.BQL.BqlString.Constant<QUAVERODateFormat01>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="String"/>
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant"/> constructor of the base class.
            /// </summary>
            public QUAVERODateFormat01()
                : base("MM/dd/yyyy")
            {
            }
        }
        /// <exclude />
        public class QUAVERODateFormat02 : PX.Data.BQL.BqlString.Constant<QUAVERODateFormat02>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="String"/>
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant"/> constructor of the base class.
            /// </summary>
            public QUAVERODateFormat02()
                : base("MM/dd/yy")
            {
            }
        }
        /// <exclude />
        public class QUAVERODateFormat03 : PX.Data.BQL.BqlString.Constant<QUAVERODateFormat03>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="String"/>
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant"/> constructor of the base class.
            /// </summary>
            public QUAVERODateFormat03()
                : base("MMddyyyy")
            {
            }
        }
        /// <exclude />
        public class QUAVERODateFormat04 : PX.Data.BQL.BqlString.Constant<QUAVERODateFormat04>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="String"/>
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant"/> constructor of the base class.
            /// </summary>
            public QUAVERODateFormat04()
                : base("MMddyy")
            {
            }
        }
        /// <exclude />
        public class QUAVERODateFormat05 : PX.Data.BQL.BqlString.Constant<QUAVERODateFormat05>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="String"/>
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant"/> constructor of the base class.
            /// </summary>
            public QUAVERODateFormat05()
                : base("yyyyMMdd")
            {
            }
        }
        /// <exclude />
        public class QUAVERODateFormat06 : PX.Data.BQL.BqlString.Constant<QUAVERODateFormat06>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="String"/>
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant"/> constructor of the base class.
            /// </summary>
            public QUAVERODateFormat06()
                : base("yyMMdd")
            {
            }
        }
    }

    
    //Class containing sub types for QUAVEROSchema_LayoutType
    public abstract class QUAVEROSchema_LayoutType : IBqlField
    {
        /// <summary>
        /// Stores "P" or "D", which Parser compares against to choose positional or delimited
        /// splitting.
        /// </summary>
        public class QUAVEROListAttribute : PXStringListAttribute
        {
            /// <summary>
            /// Creates a shared instance of <see cref="QUAVEROSchema_LayoutType.QUAVEROListAttribute">QUAVEROListAttribute</see>.
            /// </summary>
            public QUAVEROListAttribute()
                : base(new CWLBIDs.QUAVEROLayoutType().ID_LIST, new CWLBIDs.QUAVEROLayoutType().TX_LIST)
            {
            }
        }
        /// <exclude />
        public class QUAVEROPostional : PX.Data.BQL.BqlString.Constant<QUAVEROPostional>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="string" />
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant" /> constructor of the base class.
            /// </summary>
            public QUAVEROPostional()
                : base("P")
            {
            }
        }
        /// <exclude />
        public class QUAVERODelimited : PX.Data.BQL.BqlString.Constant<QUAVERODelimited>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="string" />
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant" /> constructor of the base class.
            /// </summary>
            public QUAVERODelimited()
                : base("D")
            {
            }
        }
    }

    //Class containing sub types for QUAVEROSchemaActions_Action
    public abstract class QUAVEROSchemaActions_Action : IBqlField
    {
        /// <summary>
        /// Stores the action codes "I", "A", "R" and "T", which must match the values in
        /// CWLBIDs.QUAVEROAction.
        /// </summary>
        public class QUAVEROListAttribute : PXStringListAttribute
        {
            /// <summary>
            /// Creates a shared instance of <see cref="QUAVEROSchemaActions_Action.QUAVEROListAttribute">QUAVEROListAttribute</see>.
            /// </summary>
            public QUAVEROListAttribute()
                : base(new CWLBIDs.QUAVEROAction().ID_LIST, new CWLBIDs.QUAVEROAction().TX_LIST)
            {
            }
        }
        /// <exclude />
        public class QUAVEROIncrement : PX.Data.BQL.BqlString.Constant<QUAVEROIncrement>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="string" />
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant" /> constructor of the base class.
            /// </summary>
            public QUAVEROIncrement()
                : base("I")
            {
            }
        }
        /// <exclude />
        public class QUAVEROAdd : PX.Data.BQL.BqlString.Constant<QUAVEROAdd>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="string" />
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant" /> constructor of the base class.
            /// </summary>
            public QUAVEROAdd()
                : base("A")
            {
            }
        }
        /// <exclude />
        public class QUAVEROReset : PX.Data.BQL.BqlString.Constant<QUAVEROReset>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="string" />
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant" /> constructor of the base class.
            /// </summary>
            public QUAVEROReset()
                : base("R")
            {
            }
        }
        /// <exclude />
        public class QUAVEROTest : PX.Data.BQL.BqlString.Constant<QUAVEROTest>
        {
            /// <summary>
            /// Creates a shared instance of the constant class defining a <see cref="string" />
            /// constant with the specified value. Calls the <see cref="PX.Data.BQL.BqlString.Constant" /> constructor of the base class.
            /// </summary>
            public QUAVEROTest()
                : base("T")
            {
            }
        }
    }
}
