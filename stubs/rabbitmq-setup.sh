#!/usr/bin/env bash
# Spusti Debian rabbitmq-server na tomto stroji a zalozi vhost a uzivatele pro testy PRIDALIN.Messaging
set -e
if ! rabbitmqctl -q status >/dev/null 2>&1; then
    rabbitmq-server -detached
    for i in $(seq 1 60); do rabbitmqctl -q status >/dev/null 2>&1 && break; sleep 1; done
fi
rabbitmqctl await_startup
rabbitmqctl -q add_vhost test 2>/dev/null || true
rabbitmqctl -q add_user pridalin pridalin 2>/dev/null || true
rabbitmqctl -q set_permissions -p test pridalin ".*" ".*" ".*"
rabbitmqctl -q set_permissions -p / guest ".*" ".*" ".*"
