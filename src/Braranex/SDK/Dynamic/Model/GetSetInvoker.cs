using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Braranex.SDK.Dynamic.Model
{
    /// <summary>
    /// Classe che mi invoca le funzioni di GET e SET in modo dinamico
    /// </summary>
    public class GetSetInvoker : IGetSetInvoker
    {
        /// <summary>
        /// Classe di riferimento
        /// </summary>
        private object _classToReference;

        /// <summary>
        /// Nome della proprietà all'interno della classe di riferimento
        /// </summary>
        private string _propertyName;

        /// <summary>
        /// Metodo di Get senza parametri e con return il tipo della proprietà
        /// </summary>
        private MethodInfo _getMethod;

        /// <summary>
        /// Metodo di SET con che riceve un parametro del tipo della proprietà e non ritorna niente
        /// </summary>
        private MethodInfo _setMethod;

        /// <summary>
        /// Costrutture della classe
        /// </summary>
        /// /// <param name="classToReference">Classe sulla quale voglio creare un invoker dinamico</param>
        /// <param name="propertyName">Nome della proprietà sulla quale creare degli invoker</param>
        public GetSetInvoker(object classToReference, string propertyName)
        {
            _classToReference = classToReference;
            _propertyName = propertyName;

            // Checked after the fields are assigned. This has no effect, because a constructor
            // that throws never yields an object.
            if (classToReference == null)
            {
                throw new ArgumentNullException(string.Format("L'oggetto di riferimento non può essere nullo, parametro {0}", classToReference));
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("Il nome della proprietà non può essere vuota");
            }

            //Prendo la proprietà in relazioen alla stringa passata da byref
            PropertyInfo prop = classToReference.GetType().GetProperty(propertyName);

            // The lookup uses the runtime type of the object and public members only, with a
            // case-sensitive name. A name declared more than once, for example hidden with new in
            // a derived class, makes GetProperty throw AmbiguousMatchException before this check
            // is reached.
            if (prop == null)
            {
                throw new ArgumentNullException("La proprietà non può non esistere nella classe di riferimento");
            }

            // Only public accessors are returned. A read-only property leaves SetMethod null, and
            // a property without a public getter leaves GetMethod null.
            _getMethod = prop.GetGetMethod();
            _setMethod = prop.GetSetMethod();

        }

        /// <summary>
        /// Riferimento alla classe
        /// </summary>
        public object ReferenceClass
        {
            get { return _classToReference; }
        }

        /// <summary>
        /// Nome della proprietà
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// Metodo di lettura da eseguire per avere il valore
        /// </summary>
        public MethodInfo GetMethod
        {
            get { return _getMethod; }
        }

        /// <summary>
        /// Metodo di scrittura dle valore
        /// </summary>
        public MethodInfo SetMethod
        {
            get { return _setMethod; }
        }

        #region Metodi pubblici

        /// <summary>
        /// Attivatore del disposable
        /// </summary>
        public void Dispose()
        {
            // Only the references are cleared, and the wrapped object itself is not disposed.
            // Afterwards ReferenceClass, GetMethod and SetMethod return null while PropertyName is
            // kept.
            _classToReference = null;
            _getMethod = null;
            _setMethod = null;
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    /// <summary>
    /// Classe che mi invoca le funzioni di GET e SET in modo dinamico ma tipizata
    /// </summary>
    public class GetSetInvoker<T> : IGetSetInvoker where T : class
    {
        /// <summary>
        /// Classe di riferimento
        /// </summary>
        private T _classToReference;

        /// <summary>
        /// Nome della proprietà all'interno della classe di riferimento
        /// </summary>
        private string _propertyName;

        /// <summary>
        /// Metodo di Get senza parametri e con return il tipo della proprietà
        /// </summary>
        private MethodInfo _getMethod;

        /// <summary>
        /// Metodo di SET con che riceve un parametro del tipo della proprietà e non ritorna niente
        /// </summary>
        private MethodInfo _setMethod;

        /// <summary>
        /// Metodo di lettura dell'oggetto
        /// </summary>
        public T ReferenceClass
        {
            get { return _classToReference; }
        }

        /// <summary>
        /// Costrutture della classe
        /// </summary>
        /// /// <param name="classToReference">Classe sulla quale voglio creare un invoker dinamico</param>
        /// <param name="propertyExpression">Espressione che mi da il nome della proprietà in realazione al metodo
        /// get invocato. Perchè questo? così posso avere la tipizzazione della proprietà stessa e avere sul codice
        /// intellisense. In previsione di modalità di calcoli proprietà e simili.</param>
        public GetSetInvoker(T classToReference, Expression<Func<T>> propertyExpression)
        {
            // The expression is validated before classToReference, so a bad expression is reported
            // even when the object is also null.
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }

            // The body must be a plain member access, as in () => order.Parent, where Parent
            // returns T. A method call or any other expression is rejected.
            MemberExpression memberExpression = propertyExpression.Body as MemberExpression;

            if (memberExpression == null)
            {
                throw new ArgumentException("Invalid argument", "propertyExpression");
            }

            // Field access is also a MemberExpression and is rejected here.
            PropertyInfo property = memberExpression.Member as PropertyInfo;

            if (property == null)
            {
                throw new ArgumentException("Argument is not a property", "propertyExpression");
            }

            // Only the property name is taken from the expression. The property is then looked up
            // again on the runtime type of classToReference, so the object used inside the lambda
            // need not be classToReference.
            _classToReference = classToReference;
            _propertyName = property.Name;

            if (classToReference == null)
            {
                throw new ArgumentNullException(string.Format("L'oggetto di riferimento non può essere nullo, parametro {0}",classToReference));
            }

            //Prendo la proprietà in relazioen alla stringa passata da byref
            PropertyInfo prop = classToReference.GetType().GetProperty(property.Name);

            if (prop == null)
            {
                throw new ArgumentNullException("La proprietà non può non esistere nella classe di riferimento");
            }

            _getMethod = prop.GetGetMethod();
            _setMethod = prop.GetSetMethod();

        }

        #region Proprietà pubbliche

        /// <summary>
        /// Riferimento alla classe
        /// </summary>
        object IGetSetInvoker.ReferenceClass
        {
            // Returns the same object as the typed ReferenceClass, for callers that hold only the
            // interface.
            get { return _classToReference; }
        }

        /// <summary>
        /// Nome della proprietà
        /// </summary>
        public string PropertyName
        {
            get { return _propertyName; }
        }

        /// <summary>
        /// Metodo di lettura del valore
        /// </summary>
        public MethodInfo GetMethod
        {
            get { return _getMethod; }
        }

        /// <summary>
        /// Metodo di scrittura dle valore
        /// </summary>
        public MethodInfo SetMethod
        {
            get { return _setMethod;  }
        }

        #endregion

        #region Metodi pubblici

        /// <summary>
        /// Metodo di Dispose
        /// </summary>
        public void Dispose()
        {
            _classToReference = null;
            _getMethod = null;
            _setMethod = null;
            GC.SuppressFinalize(this);
        }

        #endregion

    }

}
