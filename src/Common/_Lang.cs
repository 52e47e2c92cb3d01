/*
 * Two enums list the same two languages, Vietnamese then English; Language is internal and
 * LanguageConstants is public.
 */
namespace MireTec.Common
{
     enum Language
    {
        Vietnamese,
        English
    }
   public enum LanguageConstants
   {
       Vietnamese,
       English
   }
}
