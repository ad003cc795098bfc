/*
 * Pairs a payload with a ValidationModel error record. The GenericModel constructor builds Data
 * through Activator.CreateInstance, so a reference-type T needs a public parameterless constructor
 * or construction throws, while a value type gets its default.
 */
using System;

namespace Bellalix.Models.Server.Channels.NewModels
{
    public class GenericModel<T>
    {
        public GenericModel()
        {
            Error = new ValidationModel();
            Data = (T)Activator.CreateInstance(typeof(T));
        }
        public ValidationModel Error { get; set; }
        public T Data { get; set; }
    }
    public class ValidationModel
    {
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
    }
    public class PromotionCodeModel
    {
        public string PromotionCode { get; set; }
        public string Country { get; set; }
    }
}
