using System;
using UnityEngine;
namespace Game{

   public class luaData{
      
      public object obj;

      public String calssName;

      public String fullName;

      public GameObject gameObject;

      public String ii="0000";

      /// <summary>
      /// Returns a new instance with only calssName set from typeName; obj, fullName and gameObject
      /// stay null, and ii stays "0000".
      /// </summary>
      public static luaData object2ViewData(Vector3 ins,String typeName){
          luaData r= new luaData();
          r.calssName =typeName;
          return r;

      }
   }

}
