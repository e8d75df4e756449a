/*
 * Answer types for equipment fields, declared in the global namespace. Each member carries a
 * Description attribute with an AnswerType_ key, running from Text at zero to UserList at five.
 */
using System.Collections.Generic;
using System.ComponentModel;
using AppLibrary.Localization;

public enum EquipmentFieldAnswerType {
    [Description("AnswerType_text")]
    Text,
    [Description("AnswerType_number")]
    Number,
    [Description("AnswerType_list")]
    List,
    [Description("AnswerType_barcode")]
    Barcode,
    [Description("AnswerType_date")]
    Date,
    [Description("AnswerType_userList")]
    UserList
}
