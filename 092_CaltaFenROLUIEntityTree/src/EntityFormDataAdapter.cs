/*
 * Supplies the value conversions that an Excel import or export needs for entity table data, each
 * in its simplest form. It reports no function fields, uses ToString for output and parses input
 * by type, and it gives no row key and an unchanged row state.
 */
using System; //DateTime|Convert
using System.Collections.Generic; //IEnumerator-
using System.Collections;
using CaltaFen.ROL.DataAccess; //IEntityTable-FieldDefine
using CaltaFen.ROL.FormDataIO; //IFormDataRow-FormRowState
using CaltaFen.ROL.BLL; //EntityRowRelation-GenericTableKey
using CaltaFen.ROL.Definitions; //FieldKind
using CaltaFen.ROL.BLL.BSContext; //PermitCheckerManager

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体数据表Excel导入导出数据类，操作实体数据表的数据(省去DataRow<-GenericTableRow-EntityTreeRow repeat)
    /// </summary>
    public class EntityFormDataAdapter : IFormDataAdapter
    {
        private IEntityTable EntityTable //实体表数据源
        {
            get;
            set;
        }

        //接口实现

        #region IFormDataAdapter Members

        /// <summary>
        /// required.
        /// </summary>
        public int FunctionFieldsCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// required.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string ObjectToString( string fieldName, object data )
        {
            // fieldName is ignored, and data must not be null, since ToString is called on it
            // directly.
            return data.ToString();
        }

        /// <summary>
        /// required. 将字符数据转为整型|浮点型|日期型等
        /// </summary>
        /// <typeparam name="TType"></typeparam>
        /// <param name="fieldName"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public TType StringToObject<TType>( string fieldName, string data )
        {
            // Chooses the parser by the requested type. Number and date parsing follow the current
            // culture and throw FormatException on bad text; for example StringToObject<int>("42")
            // returns 42 and "4x" throws.
            if ( typeof( TType ) == typeof( string ) ) {
                return ( TType )( object )data;
            }
            if ( typeof( TType ) == typeof( int ) ) {
                return ( TType )( object )int.Parse( data );
            }
            if ( typeof( TType ) == typeof( float ) ) {
                return ( TType )( object )float.Parse( data );
            }
            if ( typeof( TType ) == typeof( double ) ) {
                return ( TType )( object )double.Parse( data );
            }
            if ( typeof( TType ) == typeof( DateTime ) ) {
                return ( TType )( object )DateTime.Parse( data );
            }
            // Any other type falls through to a null cast: reference types get null, while value
            // types such as bool make the unboxing throw.
            return ( TType )( object )null;
        }

        /// <summary>
        /// required.
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public string GetKey( IFormDataRow dataRow )
        {
            // Every row gets a null key, so rows are not identified by key here.
            return null;
        }

        /// <summary>
        /// required.
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public FormRowState GetRowState( IFormDataRow dataRow )
        {
            // Every row reports FormRowState.None regardless of its content.
            return FormRowState.None;
        }

        #endregion
        
    }
}
