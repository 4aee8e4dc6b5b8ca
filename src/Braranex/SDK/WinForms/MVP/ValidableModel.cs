using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Braranex.SDK.ModelManagement.Validation;
using Braranex.SDK.ModelManagement;

namespace Braranex.SDK.WinForms.MVP
{
    public abstract class ValidableModel : ObservableObject, IDataErrorInfo
    {
        #region FIELDS
        private IDictionary<string, ICollection<PropertyRule>> errorRuleMap = new Dictionary<string, ICollection<PropertyRule>>();
        private IDictionary<string, ICollection<PropertyRule>> warningRuleMap = new Dictionary<string, ICollection<PropertyRule>>();
        #endregion

        #region AddRule methods
        /// <summary>
        /// Añade una regla de validación para la propiedad.
        /// </summary>
        /// <param name="expression">Expresión que representa la propiedad a validar.</param>
        /// <param name="ruleDelegate">Delegado para la comprobación de la validación de la propiedad.</param>
        public void AddRule<T>(Expression<Func<T>> expression, RuleDelegate ruleDelegate)
        {
            AddRule(GetPropertyName(expression), ruleDelegate, ValidationRuleTypes.Error);
        }
        /// <summary>
        /// Añade una regla de validación para la propiedad.
        /// </summary>
        /// <param name="expression">Expresión que representa la propiedad a validar.</param>
        /// <param name="ruleDelegate">Delegado para la comprobación de la validación de la propiedad.</param>
        /// <param name="validationRuleType">Tipo de regla de validación</param>
        public void AddRule<T>(Expression<Func<T>> expression, RuleDelegate ruleDelegate, ValidationRuleTypes validationRuleType)
        {
            AddRule(GetPropertyName(expression), ruleDelegate, validationRuleType);
        }
        /// <summary>
        /// Añade una regla de validación para la propiedad.
        /// </summary>
        /// <param name="propertyName">Nombre de la propiedad a validar.</param>
        /// <param name="ruleDelegate">Delegado para la comprobación de la validación de la propiedad.</param>
        public void AddRule(string propertyName, RuleDelegate ruleDelegate)
        {
            AddRule(propertyName, ruleDelegate, ValidationRuleTypes.Error);
        }
        /// <summary>
        /// Añade una regla de validación para la propiedad.
        /// </summary>
        /// <param name="propertyName">Nombre de la propiedad a validar.</param>
        /// <param name="ruleDelegate">Delegado para la comprobación de la validación de la propiedad.</param>
        /// <param name="validationRuleType">Tipo de regla de validación</param>
        public void AddRule(string propertyName, RuleDelegate ruleDelegate, ValidationRuleTypes validationRuleType)
        {
            switch (validationRuleType)
            {
                case ValidationRuleTypes.Error:
                    if (!errorRuleMap.ContainsKey(propertyName))
                    {
                        errorRuleMap.Add(propertyName, new List<PropertyRule>());
                    }
                    errorRuleMap[propertyName].Add(new PropertyRule(ruleDelegate));
                    break;
                case ValidationRuleTypes.Warning:
                    if (!warningRuleMap.ContainsKey(propertyName))
                    {
                        warningRuleMap.Add(propertyName, new List<PropertyRule>());
                    }
                    warningRuleMap[propertyName].Add(new PropertyRule(ruleDelegate));
                    break;
                default:
                    throw new Exception(string.Format("Validation rule type '{0}' not mapped", validationRuleType.ToString()));
            }
        }
        /// <summary>
        /// Añade una regla de validación para la propiedad.
        /// </summary>
        /// <param name="expression">Expresión que representa la propiedad a validar.</param>
        /// <param name="ruleDelegate">Delegado para la comprobación de la validación de la propiedad.</param>
        /// <param name="errorMessage">Mensaje de error que aparecerá cuando la propiedad no pase la validación.</param>
        public void AddRule<T>(Expression<Func<T>> expression, Func<bool> ruleDelegate, string errorMessage)
        {
            AddRule(GetPropertyName(expression), ruleDelegate, errorMessage, ValidationRuleTypes.Error);
        }
        /// <summary>
        /// Añade una regla de validación para la propiedad.
        /// </summary>
        /// <param name="expression">Expresión que representa la propiedad a validar.</param>
        /// <param name="ruleDelegate">Delegado para la comprobación de la validación de la propiedad.</param>
        /// <param name="errorMessage">Mensaje de error que aparecerá cuando la propiedad no pase la validación.</param>
        /// <param name="validationRuleType">Tipo de regla de validación</param>
        public void AddRule<T>(Expression<Func<T>> expression, Func<bool> ruleDelegate, string errorMessage, ValidationRuleTypes validationRuleType)
        {
            AddRule(GetPropertyName(expression), ruleDelegate, errorMessage, validationRuleType);
        }
        /// <summary>
        /// Añade una regla de validación para la propiedad.
        /// </summary>
        /// <param name="propertyName">Nombre de la propiedad a validar.</param>
        /// <param name="ruleDelegate">Delegado para la comprobación de la validación de la propiedad.</param>
        /// <param name="errorMessage">Mensaje de error que aparecerá cuando la propiedad no pase la validación.</param>
        public void AddRule(string propertyName, Func<bool> ruleDelegate, string errorMessage)
        {
            AddRule(propertyName, ruleDelegate, errorMessage, ValidationRuleTypes.Error);
        }
        /// <summary>
        /// Añade una regla de validación para la propiedad.
        /// </summary>
        /// <param name="propertyName">Nombre de la propiedad a validar.</param>
        /// <param name="ruleDelegate">Delegado para la comprobación de la validación de la propiedad.</param>
        /// <param name="errorMessage">Mensaje de error que aparecerá cuando la propiedad no pase la validación.</param>
        /// <param name="validationRuleType">Tipo de regla de validación</param>
        public void AddRule(string propertyName, Func<bool> ruleDelegate, string errorMessage, ValidationRuleTypes validationRuleType)
        {
            switch (validationRuleType)
            {
                case ValidationRuleTypes.Error:
                    if (!errorRuleMap.ContainsKey(propertyName))
                    {
                        errorRuleMap.Add(propertyName, new List<PropertyRule>());
                    }
                    errorRuleMap[propertyName].Add(new PropertyRule(ruleDelegate, errorMessage));
                    break;
                case ValidationRuleTypes.Warning:
                    if (!warningRuleMap.ContainsKey(propertyName))
                    {
                        warningRuleMap.Add(propertyName, new List<PropertyRule>());
                    }
                    warningRuleMap[propertyName].Add(new PropertyRule(ruleDelegate, errorMessage));
                    break;
                default:
                    throw new Exception(string.Format("Validation rule type '{0}' not mapped", validationRuleType.ToString()));
            }
        }
        #endregion

        #region RemoveRules methods
        public void RemoveRules<T>(Expression<Func<T>> expression)
        {
            RemoveRules(GetPropertyName(expression), ValidationRuleTypes.Error);
        }
        public void RemoveRules<T>(Expression<Func<T>> expression, ValidationRuleTypes validationRuleType)
        {
            RemoveRules(GetPropertyName(expression), validationRuleType);
        }
        public void RemoveRules(string propertyName)
        {
            RemoveRules(propertyName, ValidationRuleTypes.Error);
        }
        public void RemoveRules(string propertyName, ValidationRuleTypes validationRuleType)
        {
            switch (validationRuleType)
            {
                case ValidationRuleTypes.Error:
                    if (errorRuleMap.ContainsKey(propertyName))
                    {
                        errorRuleMap.Remove(propertyName);
                    }
                    break;
                case ValidationRuleTypes.Warning:
                    if (warningRuleMap.ContainsKey(propertyName))
                    {
                        warningRuleMap.Remove(propertyName);
                    }
                    break;
                default:
                    throw new Exception(string.Format("Validation rule type '{0}' not mapped", validationRuleType.ToString()));
            }
        }
        #endregion

        #region OnPropertyChange methods
        protected override void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            string propertyName = GetPropertyName(propertyExpression);
            if (errorRuleMap.ContainsKey(propertyName))
            {
                errorRuleMap[propertyName].ForEach(i => i.IsDirty = true);
            }
            if (warningRuleMap.ContainsKey(propertyName))
            {
                warningRuleMap[propertyName].ForEach(i => i.IsDirty = true);
            }
            base.OnPropertyChanged(propertyExpression);
        }
        protected override void RaisePropertyChanged(string propertyName)
        {
            if (errorRuleMap.ContainsKey(propertyName))
            {
                errorRuleMap[propertyName].ForEach(i => i.IsDirty = true);
            }
            if (warningRuleMap.ContainsKey(propertyName))
            {
                warningRuleMap[propertyName].ForEach(i => i.IsDirty = true);
            }
            base.RaisePropertyChanged(propertyName);
        }
        #endregion

        #region Check states
        public bool HasErrors
        {
            get
            {
                return errorRuleMap.HasErrors();
            }
        }
        public bool HasError<T>(Expression<Func<T>> expression)
        {
            return HasError(GetPropertyName(expression));
        }
        public bool HasError(string propertyName)
        {
            return errorRuleMap.HasError(propertyName);
        }
        public string[] GetErrors()
        {
            return errorRuleMap.GetErrors();
        }

        public bool HasWarnings
        {
            get
            {
                return warningRuleMap.HasErrors();
            }
        }
        public bool HasWarning<T>(Expression<Func<T>> expression)
        {
            return HasWarning(GetPropertyName(expression));
        }
        public bool HasWarning(string propertyName)
        {
            return warningRuleMap.HasError(propertyName);
        }
        public string[] GetWarnings()
        {
            return warningRuleMap.GetErrors();
        }
        #endregion

        #region IDataErrorInfo implementation
        string IDataErrorInfo.Error
        {
            get
            {
                string[] errors = errorRuleMap.GetErrors();
                return string.Join("\r\n", errors);
            }
        }
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                string error = errorRuleMap.GetPropertyNameError(columnName);
                return error.IsEmpty() ? warningRuleMap.GetPropertyNameError(columnName) : error;
            }
        }
        #endregion

        #region Validate methods
        public bool Validate()
        {
            return ValidateErrors() & ValidateWarnings();
        }
        public bool Validate<T>(Expression<Func<T>> expression)
        {
            return ValidateErrors(expression) & ValidateWarnings(expression);
        }
        public bool ValidateErrors()
        {
            bool isValid = errorRuleMap.Validate();
            if (!isValid)
            {
                errorRuleMap.GetPropertyNamesOnError().ForEach(i => RaisePropertyChanged(i));
            }
            return isValid;
        }
        public bool ValidateErrors<T>(Expression<Func<T>> expression)
        {
            string propertyName = GetPropertyName(expression);
            bool isValid = errorRuleMap.Validate(propertyName);
            if (!isValid)
            {
                RaisePropertyChanged(propertyName);
            }
            return isValid;
        }
        public bool ValidateWarnings()
        {
            bool isValid = warningRuleMap.Validate();
            if (!isValid)
            {
                warningRuleMap.GetPropertyNamesOnError().ForEach(i => RaisePropertyChanged(i));
            }
            return isValid;
        }
        public bool ValidateWarnings<T>(Expression<Func<T>> expression)
        {
            string propertyName = GetPropertyName(expression);
            bool isValid = warningRuleMap.Validate(propertyName);
            if (!isValid)
            {
                RaisePropertyChanged(propertyName);
            }
            return isValid;
        }
        #endregion
    }
}
