/*
 * When a Project entity is about to be loaded, this data access listener asks the project
 * repository to preload function attributes and components and the noDataValues field of double
 * and DateTime variables. Clone builds a new listener that shares the same repository reference.
 */
using System;
using System.Linq.Expressions;
using ObraZo.Functions;
using ObraZo.Functions.Generic;
using ObraZo.Shell.Core;
using ObraZo.Shell.Core.Dao;

namespace DalreNix.Plugins.CommonTools
{
    public class CommonToolsDataAccessListener : DataAccessListenerBase
    {
        public override object Clone()
        {
            return new CommonToolsDataAccessListener
            {
                ProjectRepository = ProjectRepository
            };
        }

        public override void OnPreLoad(object entity, object[] loadedState, string[] propertyNames)
        {
            // Other entity types pass through without any preloading.
            if (entity is Project)
            {
                ProjectRepository.PreLoad<IFunction>(f => f.Attributes);
                ProjectRepository.PreLoad<IFunction>(f => f.Components);

                // The field is reached through a built expression, not a lambda, so the field name
                // is given as a string.
                ProjectRepository.PreLoad<Variable<double>>(CreateFieldExpression<Variable<double>>("noDataValues"));
                ProjectRepository.PreLoad<Variable<DateTime>>(CreateFieldExpression<Variable<DateTime>>("noDataValues"));
            }
        }

        /// <summary>
        /// Builds variable =&gt; variable.fieldName as an expression tree; Expression.Field throws
        /// ArgumentException if T has no field with that name.
        /// </summary>
        private static Expression<Func<T, object>> CreateFieldExpression<T>(string fieldName)
        {
            var parameter = Expression.Parameter(typeof(T), "variable");
            return Expression.Lambda<Func<T, object>>(Expression.Field(parameter, fieldName), parameter);
        }
    }
}
