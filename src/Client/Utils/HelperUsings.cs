/*
 * The controls call Helper without naming its namespace.
 */
global using Client.Utils;

global using Helper = Client.Utils.Helper;
