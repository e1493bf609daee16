/*
 * Builds one row of computed entity field values from a set of source attributes. The constructor
 * first writes each attribute into the context's environment variables. It then evaluates every
 * field-mapping expression from the service's AccessConfig with that context and stores each
 * result under its field ID. The indexer later returns those values, guarded by the same mapping.
 */
using System;

using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BLL.BaseDataAccess.AccessConfig;
using System.Collections.Generic;
using com.miletra.expression.@var;
using com.miletra.expression.common;


namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessEntityRow
    {
        /// <summary>
        /// Computed values keyed by field definition ID, filled once during construction.
        /// </summary>
        private readonly Dictionary<Int32, Object> _fieldValues;
        private readonly AccessService _accessService;


        /// <summary>
        /// Not set anywhere in this class.
        /// </summary>
        public String RowKeyData
        {
            get;
            set;
        }


        public AccessEntityRow(IContext context, AccessService service, HashSet<DataAttribute> oraginalEntityAttributes)
        {
            if (oraginalEntityAttributes == null)
                throw new ArgumentNullException("oraginalEntityAttributes");

            _fieldValues = new Dictionary<int, object>();
            _accessService = service;
            CalculateFieldValue(context, oraginalEntityAttributes);
        }

        public Object this[Int32 fieldId]
        {
            get
            {
                // Asking for a field that the configuration does not map throws
                // KeyNotFoundException instead of returning null.
                if (_accessService.AccessConfig.ExistsEntityFieldMapping(fieldId))
                {
                    return _fieldValues[fieldId];
                }
                else
                {
                    throw new KeyNotFoundException();
                }
            }
        }

        private void CalculateFieldValue(IContext context, IEnumerable<DataAttribute> oraginalEntityAttributes)
        {
            // The attribute variables are set on the context before any expression is evaluated
            // with that context.
            RegistAttributeVariable(context, oraginalEntityAttributes);

            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            simpleAccess.RowLocator = new NameValueSet();
            AccessConfig.AccessConfig config = _accessService.AccessConfig;
            // Getting the mapping enumerator calls CheckConfigError, so a service with a stored
            // configuration error fails construction here.
            Dictionary<int, string>.Enumerator enumerator = config.EntityFieldMapping;

            while (enumerator.MoveNext())
            {
                // Keys come from a dictionary, so Add never sees a duplicate field ID.
                _fieldValues.Add(enumerator.Current.Key, simpleAccess.Evaluate(0, enumerator.Current.Value, null).AsObject);
            }
        }

        private static void RegistAttributeVariable(IContext context, IEnumerable<DataAttribute> oraginalEntityAttributes)
        {
            VariableManager variableManager = Context.GetRolContext(context).EnvVariables;

            foreach (var attribute in oraginalEntityAttributes)
            {
                string attributeName = attribute.AttributeName;
                // An existing variable with the same name is reused and only its value replaced,
                // so values from an earlier row are overwritten and the variables stay in the
                // context afterwards.
                com.miletra.expression.@var.Variable variable = variableManager.find(attributeName);

                if (variable == null)
                {
                    variable = new com.miletra.expression.@var.Variable(attribute.AttributeName, attribute.ValueType);
                    variableManager.add(variable);
                }

                variable.Value = attribute.AttributeValue;
            }
        }
    }
}
