/*
 * The controls call Helper without naming its namespace.
 */
global using Client.Utils;
