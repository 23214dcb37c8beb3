/*
 * Holds one store product's SKU, price, title, description, currency and raw JSON.
 */
using UnityEngine;

public class GoogleProductTemplate {
    public string SKU;
    public string price;
    public string title;
    public string description;
    public string priceAmountMicros;
    public string priceCurrencyCode;

    public string originalJson;
}
