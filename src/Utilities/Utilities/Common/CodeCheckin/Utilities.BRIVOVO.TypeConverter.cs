using System;

namespace Utilities
{
    public static class TypeConverter
    {
        /*
         * This function allows for a generic conversion of one datatype to
         * another, allowing the runtime to do it for you automatically
         * 
         * Used with: Predicate, Action, and Function delegate conversions
        */
        public static Converter<T, U> UpCast<T, U>() where T : U
        {
            // The T : U constraint makes this an implicit reference or boxing conversion that
            // cannot fail.
            return new Converter<T, U>(UpCastConverter<T, U>);
        }

        /*
         * This function allow for a generic conversion, as above, but also allows
         * for downcasting, or casting a parent class to a derived class.
         * 
         * Used with: Predicate, Action, and Function delegate conversions
        */
        public static Converter<T, U> ArbitraryCast<T, U>() where U : class
        {
            return new Converter<T, U>(ArbitraryConverter<T, U>);
        }

        static U UpCastConverter<T, U>(T item) where T : U
        {
            return item;
        }

        static U ArbitraryConverter<T, U>(T item) where U : class
        {
            // as yields null when item is not a U, so a failed downcast gives null instead of
            // throwing.
            return item as U;
        }

    }
}
