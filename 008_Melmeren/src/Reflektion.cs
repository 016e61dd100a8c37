using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Melmeren
{
   public static class Reflektion
   {
      /// <summary>
      /// Gibt den Propertie eines Typn zurück
      /// </summary>
      /// <typeparam name="T"></typeparam>
      /// <typeparam name="TValue"></typeparam>
      /// <param name="selector"></param>
      /// <returns></returns>
      public static PropertyInfo GetProperty<T, TValue>(Expression<Func<T, TValue>> selector)
      {
         Expression body = selector;

         // Unwraps the lambda so the member access in its body is inspected. A bare member
         // expression passed through is used as is.
         if (body is LambdaExpression)
         {
            body = ((LambdaExpression)body).Body;
         }
         // Only member access is accepted. A selector naming a field rather than a property fails
         // the PropertyInfo cast with InvalidCastException.
         return body.NodeType switch
         {
            ExpressionType.MemberAccess => (PropertyInfo)((MemberExpression)body).Member,
            _ => throw new InvalidOperationException(),
         };
      }


      /// <summary>
      /// Values that are not of type T, including null values, are skipped. The result can
      /// therefore be shorter than the property count.
      /// </summary>
      public static List<T> GetPropertyValues<T>(BindingFlags bindingFlags)
      {
         PropertyInfo[] propertyInfos = typeof(T).GetProperties(bindingFlags);

         List<T> output = new(propertyInfos.Length);
         foreach (PropertyInfo prop in propertyInfos)
         {
            object? obj = prop.GetValue(prop);
            if (obj is T value)
               output.Add(value);
         }
         return output;
      }

      public static object GetPropertyValue(object source, string propName)
      {
         // If no public instance property has this name, GetProperty returns null and the call
         // throws NullReferenceException.
         return source.GetType().GetProperty(propName).GetValue(source, null);
      }

      /// <summary>
      /// Gibt den Wert einer (schon bestehenden) propertyInfo zurück
      /// </summary>
      /// <param name="source"></param>
      /// <returns></returns>
      public static object GetPropertyValue(PropertyInfo source)
      {
         return source.GetValue(source, null);
      }
      /// <summary>
      /// Der Backing-Field einer Property / Proeprty bekommen
      /// Sollten sich die Code Conventions des Computers zum "UnsichtbarenFeldnamen" ändern,
      /// wird diese Methode ihre magische Kraft verlieren....
      /// </summary>
      /// <param name="propertyName"></param>
      /// <returns></returns>
      public static string BackingFieldName(string propertyName)
      {
         // Matches the name C# gives the hidden field of an auto-property. Properties with
         // explicit accessors have no such field and get no match.
         return $"<{propertyName}>k__BackingField";
      }
      /// <summary>
      /// Den Backingfield einer Propertie bekommen Diese Funktion
      /// wird den Namen des Backing-Feldes ermitteln,
      /// das Feld vom passenden Typ referenzieren und praktisch zurückgeben.
      /// </summary>
      /// <param name="obj"></param>
      /// <param name="propertyName"></param>
      /// <returns></returns>
      public static FieldInfo? BackingField(object obj, string propertyName)
      {
         // Returns null when nothing matches. Only fields declared on the runtime type itself are
         // searched, so private backing fields of base classes are not found.
         return obj.GetType().GetField(BackingFieldName(propertyName), BindingFlags.Instance | BindingFlags.NonPublic);
      }
   }
}
